/*
 * Builds the clocking page's whole view tree in code, with no XAML. It layers a camera preview or
 * captured image, an oval overlay with gestures and a toolbar, data inputs and the clocking
 * buttons. Nearly all state and commands bind by property name to the BindingContext, so renaming
 * a view-model property silently stops the view from updating.
 */
using Luxand;
using MobileTAv4.CustomCamera;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class LuxandClockingPage : ContentPage
    {
        private AbsoluteLayout layout;
        private ContentView loading;
        private Grid content;
        private AbsoluteLayout cameraLayout;
        private CameraViewWrapper _cameraView;
        private Grid overlayContainer;
        private ContentView cameraGesture;
        private StackLayout cameraToolLayout;
        private Frame showDataFrame;
        private IconImage showDataIcon;
        private StackLayout info;
        private Grid dataLayout;
        private BorderlessEditor editComment;

        private double AccX;
        private double AccY;
        public LuxandClockingPage()
        {
            InitializeComponent();
        }

        private static string Translate(string key)
        {
            var extension = new MobileTAv4.Resources.TranslateExtension { Text = key };
            // Resolves the translated text once, while the page is built, so these labels keep
            // that text and don't follow a later language change.
            return (string)((IMarkupExtension)extension).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "ClockingTitle");

            layout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Loading overlay
            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

            loading = new ContentView
            {
                BackgroundColor = Color.FromHex("#80000000"),
                Content = loadingIndicator
            };
            AbsoluteLayout.SetLayoutFlags(loading, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading, new Rectangle(0, 0, 1, 1));
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            layout.Children.Add(loading);

            // Main content
            content = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0, 0, 1, 1));

            cameraLayout = new AbsoluteLayout();
            Grid.SetRow(cameraLayout, 0);

            // Camera preview
            _cameraView = new CameraViewWrapper
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            _cameraView.SetValue(CameraViewWrapper.CameraOptionsProperty, CameraOptions.Front);
            _cameraView.SetValue(CameraViewWrapper.CaptureModeProperty, CameraCaptureMode.Photo);
            _cameraView.SetValue(CameraViewWrapper.FlashModeProperty, CameraFlashMode.Off);
            _cameraView.OnAvailable += CameraView_OnAvailable;
            _cameraView.MediaCaptured += CameraView_MediaCaptured;
            _cameraView.MediaCaptureFailed += CameraView_MediaCaptureFailed;
            _cameraView.StatusReported += _cameraView_StatusReported;
            _cameraView.VerifySuccess += _cameraView_VerifySuccess;
            _cameraView.VerifyFailed += _cameraView_VerifyFailed;
            _cameraView.CompairingResult += _cameraView_CompairingResult;
            _cameraView.SetBinding(CameraViewWrapper.IsCameraOpenProperty, "IsCameraAvailable");

            var cameraHost = new Grid { BackgroundColor = Color.Gray };
            AbsoluteLayout.SetLayoutFlags(cameraHost, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(cameraHost, new Rectangle(0, 0, 1, 1));
            cameraHost.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowClockingImage", converter: (IValueConverter)Application.Current.Resources["boolInvert"]));
            cameraHost.Children.Add(_cameraView);
            cameraLayout.Children.Add(cameraHost);

            // Captured clocking image
            var clockingImage = new FFImageLoading.Forms.CachedImage { Aspect = Aspect.AspectFill };
            clockingImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "ClockingImage");

            var clockingImageHost = new ContentView
            {
                BackgroundColor = Color.Gray,
                Content = clockingImage
            };
            AbsoluteLayout.SetLayoutFlags(clockingImageHost, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(clockingImageHost, new Rectangle(0, 0, 1, 1));
            clockingImageHost.SetBinding(VisualElement.IsVisibleProperty, "ShowClockingImage");
            cameraLayout.Children.Add(clockingImageHost);

            // Overlay and camera tools
            overlayContainer = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(overlayContainer, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(overlayContainer, new Rectangle(0, 0, 1, 1));

            var overlayView = new MobileTAv4.Overlay.OverlayView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(overlayView, 0);
            Grid.SetRowSpan(overlayView, 2);
            overlayView.SetBinding(MobileTAv4.Overlay.OverlayView.OverlayBackgroundColorProperty, "OverlayColor");
            overlayView.SetValue(MobileTAv4.Overlay.OverlayView.ShapeProperty, MobileTAv4.Overlay.OverlayShape.Oval);
            overlayView.SetValue(MobileTAv4.Overlay.OverlayView.OverlayOpacityProperty, 0.3f);
            overlayView.SetBinding(MobileTAv4.Overlay.OverlayView.ShowOverlayProperty, "OnClocking");
            overlayView.SetBinding(VisualElement.IsVisibleProperty, "OnClocking");
            overlayContainer.Children.Add(overlayView);

            cameraGesture = new ContentView { BackgroundColor = Color.Transparent };
            Grid.SetRow(cameraGesture, 0);
            Grid.SetRowSpan(cameraGesture, 2);
            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += PanGestureRecognizer_PanUpdated;
            cameraGesture.GestureRecognizers.Add(panGesture);
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += PinchGestureRecognizer_PinchUpdated;
            cameraGesture.GestureRecognizers.Add(pinchGesture);
            var debugTap = new TapGestureRecognizer();
            debugTap.Tapped += Debug_Tapped;
            cameraGesture.GestureRecognizers.Add(debugTap);
            overlayContainer.Children.Add(cameraGesture);

            cameraToolLayout = new StackLayout
            {
                Spacing = 5,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                InputTransparent = true,
                CascadeInputTransparent = false
            };
            Grid.SetRow(cameraToolLayout, 1);

            showDataIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            showDataIcon.SetBinding(IconImage.IconProperty, "ShowDataIcon");
            showDataIcon.SetValue(IconImage.IconSizeProperty, 18d);
            showDataIcon.SetValue(IconImage.IconColorProperty, Color.White);

            showDataFrame = new Frame
            {
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                CornerRadius = 15,
                BackgroundColor = Color.FromHex("#BFABABAB"),
                HasShadow = false,
                InputTransparent = false,
                Content = showDataIcon
            };
            showDataFrame.SetBinding(VisualElement.IsVisibleProperty, "ShowDetailToggleIcon");
            var showDataTap = new TapGestureRecognizer();
            showDataTap.Tapped += ShowData_Tapped;
            showDataFrame.GestureRecognizers.Add(showDataTap);
            cameraToolLayout.Children.Add(showDataFrame);

            var toolBar = new Grid
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                InputTransparent = false
            };
            Grid.SetRow(toolBar, 1);

            var toolBarBackground = new BoxView
            {
                CornerRadius = new CornerRadius(15, 15, 0, 0),
                BackgroundColor = Color.FromHex("#BFABABAB")
            };
            Grid.SetRow(toolBarBackground, 0);
            toolBar.Children.Add(toolBarBackground);

            var toolBarContent = new Grid
            {
                Padding = new Thickness(15, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                ColumnSpacing = 5
            };
            Grid.SetRow(toolBarContent, 0);

            var clockingTimeLabel = new Label
            {
                TextColor = Color.FromHex("#BFFFFFFF"),
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(clockingTimeLabel, 0);
            clockingTimeLabel.SetBinding(Label.TextProperty, "DisplayClockingTime");
            toolBarContent.Children.Add(clockingTimeLabel);

            // Front / back camera toggle
            var cameraIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = false
            };
            cameraIcon.SetBinding(IconImage.IconProperty, "CameraIcon");
            cameraIcon.SetValue(IconImage.IconSizeProperty, 18d);
            cameraIcon.SetBinding(IconImage.IconColorProperty, "CameraIconColor");

            var cameraToggle = new ContentView
            {
                HeightRequest = 30,
                WidthRequest = 30,
                Padding = new Thickness(3),
                Margin = new Thickness(0),
                Content = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 30,
                    HeightRequest = 30,
                    HasShadow = false,
                    InputTransparent = false,
                    Content = cameraIcon
                }
            };
            Grid.SetColumn(cameraToggle, 1);
            var cameraToggleTap = new TapGestureRecognizer();
            cameraToggleTap.Tapped += CameraToggle_Tapped;
            cameraToggle.GestureRecognizers.Add(cameraToggleTap);
            toolBarContent.Children.Add(cameraToggle);

            // Camera preview restart
            var cameraSwitchIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                InputTransparent = false
            };
            cameraSwitchIcon.SetValue(IconImage.IconProperty, "fas-sync-alt");
            cameraSwitchIcon.SetValue(IconImage.IconSizeProperty, 18d);
            cameraSwitchIcon.SetValue(IconImage.IconColorProperty, Color.Gray);

            var cameraSwitch = new ContentView
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 30,
                WidthRequest = 30,
                Padding = new Thickness(3),
                Margin = new Thickness(0),
                Content = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 30,
                    HeightRequest = 30,
                    HasShadow = false,
                    Content = cameraSwitchIcon
                }
            };
            Grid.SetColumn(cameraSwitch, 2);
            cameraSwitch.SetBinding(VisualElement.IsVisibleProperty, "IsCameraAvailable");
            var cameraSwitchTap = new TapGestureRecognizer();
            cameraSwitchTap.Tapped += CameraSwitch_Tapped;
            cameraSwitch.GestureRecognizers.Add(cameraSwitchTap);
            toolBarContent.Children.Add(cameraSwitch);

            toolBar.Children.Add(toolBarContent);
            cameraToolLayout.Children.Add(toolBar);
            overlayContainer.Children.Add(cameraToolLayout);
            cameraLayout.Children.Add(overlayContainer);

            // Verify information
            info = new StackLayout
            {
                Padding = new Thickness(15, 10),
                Spacing = 0
            };
            info.SetBinding(VisualElement.BackgroundColorProperty, "InfoBackColor");
            AbsoluteLayout.SetLayoutFlags(info, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(info, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            info.SetBinding(VisualElement.IsVisibleProperty, "OnClocking");
            var initFaceSdkTap = new TapGestureRecognizer();
            initFaceSdkTap.SetBinding(TapGestureRecognizer.CommandProperty, "ForceInitFaceSDKCommant");
            info.GestureRecognizers.Add(initFaceSdkTap);

            var verifyInfoLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap
            };
            verifyInfoLabel.SetBinding(Label.TextProperty, "VerifyInfo");
            info.Children.Add(verifyInfoLabel);

            var debugInfoLabel = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 16,
                LineBreakMode = LineBreakMode.WordWrap
            };
            debugInfoLabel.SetBinding(Label.TextProperty, "DebugInfo");
            debugInfoLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDebug");
            info.Children.Add(debugInfoLabel);

            cameraLayout.Children.Add(info);
            content.Children.Add(cameraLayout);

            // Clocking data
            dataLayout = new Grid
            {
                Padding = new Thickness(15, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            Grid.SetRow(dataLayout, 1);
            dataLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowData");

            var deviceTitleLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold
            };
            deviceTitleLabel.SetBinding(Label.TextProperty, "DeviceTitle");

            var deviceTitleView = new ContentView { Content = deviceTitleLabel };
            Grid.SetRow(deviceTitleView, 0);
            deviceTitleView.SetBinding(VisualElement.IsVisibleProperty, "HasDeviceTitle");
            dataLayout.Children.Add(deviceTitleView);

            // Project
            var projectLayout = new StackLayout();
            Grid.SetRow(projectLayout, 1);
            projectLayout.SetBinding(VisualElement.IsVisibleProperty, "ProjectVisible");

            projectLayout.Children.Add(new Label
            {
                Text = Translate("Project"),
                FontSize = 14,
                TextColor = Color.DimGray,
                FontAttributes = FontAttributes.Bold
            });

            var projectRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var projectEntryTap = new TapGestureRecognizer();
            projectEntryTap.SetBinding(TapGestureRecognizer.CommandProperty, "ProjectEntryCommand");
            projectRow.GestureRecognizers.Add(projectEntryTap);

            var projectEntry = new BorderlessEntry
            {
                HeightRequest = 40,
                FontSize = 14,
                InputTransparent = true,
                TextColor = Color.DimGray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            projectEntry.SetBinding(Entry.TextProperty, "ProjectName", BindingMode.TwoWay);

            projectRow.Children.Add(new Frame
            {
                CornerRadius = 5,
                BorderColor = Color.FromHex("#E2E1E1"),
                Padding = new Thickness(3, 0),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = projectEntry
            });

            var projectIcon = new IconImage
            {
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.End
            };
            projectIcon.SetBinding(IconImage.IconProperty, "ProjectIcon");
            projectIcon.SetValue(IconImage.IconSizeProperty, 30d);
            projectIcon.SetBinding(IconImage.IconColorProperty, "ProjectIconColor");
            var projectIconTap = new TapGestureRecognizer();
            projectIconTap.SetBinding(TapGestureRecognizer.CommandProperty, "ProjectIconCommand");
            projectIcon.GestureRecognizers.Add(projectIconTap);
            projectRow.Children.Add(projectIcon);

            projectLayout.Children.Add(projectRow);
            dataLayout.Children.Add(projectLayout);

            // Temperature
            var temperatureLayout = new StackLayout();
            Grid.SetRow(temperatureLayout, 2);
            temperatureLayout.SetBinding(VisualElement.IsVisibleProperty, "TemperatureVisible");

            temperatureLayout.Children.Add(new Label
            {
                Text = Translate("TemperatureC"),
                FontSize = 14,
                TextColor = Color.DimGray,
                FontAttributes = FontAttributes.Bold
            });

            var temperatureEntry = new BorderlessEntry
            {
                Keyboard = Keyboard.Numeric,
                HeightRequest = 40,
                FontSize = 14,
                TextColor = Color.DimGray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            temperatureEntry.SetBinding(Entry.TextProperty, "Temperature", BindingMode.TwoWay);
            temperatureEntry.Unfocused += BorderlessEntry_Unfocused;
            var temperatureBehavior = new MobileTAv4.Helpers.EntryNumericPlacesValidateBehavior();
            temperatureBehavior.SetValue(MobileTAv4.Helpers.EntryNumericPlacesValidateBehavior.MaxPlacesProperty, (int?)1);
            temperatureBehavior.SetValue(MobileTAv4.Helpers.EntryNumericPlacesValidateBehavior.MaxDigitsProperty, (int?)2);
            temperatureEntry.Behaviors.Add(temperatureBehavior);

            temperatureLayout.Children.Add(new Frame
            {
                CornerRadius = 5,
                BorderColor = Color.FromHex("#E2E1E1"),
                Padding = new Thickness(3, 0),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = temperatureEntry
            });
            dataLayout.Children.Add(temperatureLayout);

            // Remark
            var remarkLayout = new StackLayout();
            Grid.SetRow(remarkLayout, 3);

            remarkLayout.Children.Add(new Label
            {
                Text = Translate("Remark"),
                FontSize = 14,
                TextColor = Color.DimGray,
                FontAttributes = FontAttributes.Bold
            });

            editComment = new BorderlessEditor
            {
                TextColor = Color.DimGray,
                FontSize = 14,
                MinimumHeightRequest = 100,
                HeightRequest = 100
            };
            editComment.SetBinding(Editor.TextProperty, "Detail", BindingMode.TwoWay);
            editComment.Unfocused += editComment_Unfocused;

            remarkLayout.Children.Add(new Frame
            {
                CornerRadius = 5,
                BorderColor = Color.FromHex("#E2E1E1"),
                Padding = new Thickness(3, 0),
                HasShadow = false,
                Content = editComment
            });

            var remainingLengthLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.DimGray,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            remainingLengthLabel.SetBinding(Label.TextProperty, "RemaingDetailLength");
            remarkLayout.Children.Add(remainingLengthLabel);

            dataLayout.Children.Add(remarkLayout);
            content.Children.Add(dataLayout);

            // Single clocking button
            var singleClockingLayout = new Grid
            {
                Padding = new Thickness(15, 10),
                BackgroundColor = Color.WhiteSmoke
            };
            Grid.SetRow(singleClockingLayout, 2);
            singleClockingLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowClocking1");

            var clockingButton = new Button
            {
                VerticalOptions = LayoutOptions.Center,
                CommandParameter = ""
            };
            clockingButton.SetBinding(Button.TextProperty, "ClockingButtonText");
            clockingButton.SetBinding(VisualElement.StyleProperty, "ClockingButtonStyle");
            clockingButton.SetBinding(Button.CommandProperty, "ClockingCommand");
            singleClockingLayout.Children.Add(clockingButton);
            content.Children.Add(singleClockingLayout);

            // Clock in / clock out buttons
            var inOutClockingLayout = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Padding = new Thickness(15, 10),
                BackgroundColor = Color.WhiteSmoke
            };
            Grid.SetRow(inOutClockingLayout, 2);
            inOutClockingLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowClocking2");

            var clockInButton = new Button
            {
                Text = Translate("ClockIn"),
                Style = (Style)Application.Current.Resources["btnGreen"],
                VerticalOptions = LayoutOptions.Center,
                CommandParameter = "IN"
            };
            Grid.SetColumn(clockInButton, 0);
            clockInButton.SetBinding(Button.CommandProperty, "ClockingCommand");
            inOutClockingLayout.Children.Add(clockInButton);

            var clockOutButton = new Button
            {
                Text = Translate("ClockOut"),
                Style = (Style)Application.Current.Resources["btnRed"],
                VerticalOptions = LayoutOptions.Center,
                CommandParameter = "OUT"
            };
            Grid.SetColumn(clockOutButton, 1);
            clockOutButton.SetBinding(Button.CommandProperty, "ClockingCommand");
            inOutClockingLayout.Children.Add(clockOutButton);
            content.Children.Add(inOutClockingLayout);

            // Cancel button while clocking
            var cancelClockingLayout = new Grid
            {
                Padding = new Thickness(15, 10),
                BackgroundColor = Color.WhiteSmoke
            };
            Grid.SetRow(cancelClockingLayout, 2);
            cancelClockingLayout.SetBinding(VisualElement.IsVisibleProperty, "OnClocking");

            var cancelButton = new Button
            {
                Text = Translate("Cancel"),
                Style = (Style)Application.Current.Resources["btnBlue"],
                VerticalOptions = LayoutOptions.Center
            };
            cancelButton.SetBinding(Button.CommandProperty, "CancelClockingCommand");
            cancelClockingLayout.Children.Add(cancelButton);
            content.Children.Add(cancelClockingLayout);

            layout.Children.Add(content);
            Content = layout;
        }
    }
}
