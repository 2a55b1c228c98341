/*
 * Builds the clocking page's controls in code: a face-recognition panel, a dimming loading
 * overlay, and a grid holding the camera, the clocking data and the buttons, each bound by name to
 * view-model properties and commands.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Helpers;
using MobileTAv4.Converters;
using MobileTAv4.Resources.Language;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System.Linq;


namespace MobileTAv4.Views
{
    public partial class BeaconCheckInOutPhotoPage : ContentPage
    {
        AbsoluteLayout absLayout;
        Frame framLoading;
        Image profile_img;
        Image clocking_img;
        ActivityIndicator loading_detect;
        ActivityIndicator loading;
        ContentView loading_layout;
        LiveCameraView liveCamera;
        Image imgFocus;
        Editor ediName;
        Grid btn_layout;

        public BeaconCheckInOutPhotoPage()
        {
            // Bindings made here store only path names and resolve once the page is given a
            // BindingContext.
            InitializeComponent();


        }

        private void InitializeComponent()
        {
            var lightGray = Color.FromRgb(226, 225, 225);

            var boolInvert = new InvertBoolenConverter();
            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            var resources = new ResourceDictionary();
            resources.Add("boolInvert", boolInvert);
            resources.Add(labelStyle);
            Resources = resources;

            Title = (string)((IMarkupExtension)new TranslateExtension { Text = "menuBLEClocking" }).ProvideValue(null);
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MemoryFooterTemplate"];
            BackgroundColor = Color.White;

            absLayout = new AbsoluteLayout();

            // Face recognition panel
            framLoading = new Frame
            {
                Padding = new Thickness(15, 10),
                CornerRadius = 0,
                HasShadow = true,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutFlags(framLoading, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(framLoading, new Rectangle(0.5, 0.5, 210, 310));
            framLoading.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");

            var faceLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var faceTitle = new Label
            {
                Text = "Face Recognition",
                FontSize = 18,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            AbsoluteLayout.SetLayoutFlags(faceTitle, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(faceTitle, new Rectangle(0.5, 0, AbsoluteLayout.AutoSize, 20));
            faceLayout.Children.Add(faceTitle);

            profile_img = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                WidthRequest = 180
            };
            profile_img.SetBinding(Image.SourceProperty, "ProfileImageSource");
            AbsoluteLayout.SetLayoutFlags(profile_img, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(profile_img, new Rectangle(0.5, 30, 180, 180));
            faceLayout.Children.Add(profile_img);

            clocking_img = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                WidthRequest = 180
            };
            clocking_img.SetBinding(Image.SourceProperty, "CheckInOutImageSource");
            AbsoluteLayout.SetLayoutFlags(clocking_img, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(clocking_img, new Rectangle(0.5, 30, 180, 180));
            faceLayout.Children.Add(clocking_img);

            var faceFocus = new Image
            {
                Source = ImageSource.FromFile("focus_trans.png"),
                Aspect = Aspect.Fill
            };
            AbsoluteLayout.SetLayoutFlags(faceFocus, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(faceFocus, new Rectangle(0.5, 57, 94.5, 126));
            faceLayout.Children.Add(faceFocus);

            var stateLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(stateLayout, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(stateLayout, new Rectangle(0.5, 220, AbsoluteLayout.AutoSize, 30));

            var state1 = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                WidthRequest = 30,
                HeightRequest = 30,
                CornerRadius = 15,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = "1",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    Margin = new Thickness(1, 0, 0, 0)
                }
            };
            state1.SetBinding(VisualElement.BackgroundColorProperty, "State1BackColor");
            stateLayout.Children.Add(state1);

            var line2 = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HeightRequest = 5,
                WidthRequest = 45,
                VerticalOptions = LayoutOptions.Center
            };
            line2.SetBinding(VisualElement.BackgroundColorProperty, "State2BackColor");
            stateLayout.Children.Add(line2);

            var state2 = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                WidthRequest = 30,
                HeightRequest = 30,
                CornerRadius = 15,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = "2",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    Margin = new Thickness(1, 0, 0, 0)
                }
            };
            state2.SetBinding(VisualElement.BackgroundColorProperty, "State2BackColor");
            stateLayout.Children.Add(state2);

            var line3 = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HeightRequest = 5,
                WidthRequest = 45,
                VerticalOptions = LayoutOptions.Center
            };
            line3.SetBinding(VisualElement.BackgroundColorProperty, "State3BackColor");
            stateLayout.Children.Add(line3);

            var state3 = new Frame
            {
                Padding = new Thickness(0),
                HasShadow = false,
                WidthRequest = 30,
                HeightRequest = 30,
                CornerRadius = 15,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = "3",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    Margin = new Thickness(1, 0, 0, 0)
                }
            };
            state3.SetBinding(VisualElement.BackgroundColorProperty, "State3BackColor");
            stateLayout.Children.Add(state3);

            faceLayout.Children.Add(stateLayout);

            var detectLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            AbsoluteLayout.SetLayoutFlags(detectLayout, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(detectLayout, new Rectangle(0.5, 260, AbsoluteLayout.AutoSize, 30));

            loading_detect = new ActivityIndicator
            {
                Color = Color.Gray,
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.Center
            };
            loading_detect.SetBinding(ActivityIndicator.IsRunningProperty, "IsFaceDetecting");
            loading_detect.SetBinding(VisualElement.IsVisibleProperty, "IsFaceDetecting");
            detectLayout.Children.Add(loading_detect);

            var detectText = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            detectText.SetBinding(Label.TextProperty, "FaceDetectingText");
            detectLayout.Children.Add(detectText);

            faceLayout.Children.Add(detectLayout);
            framLoading.Content = faceLayout;
            absLayout.Children.Add(framLoading);

            // Loading overlay
            loading = new ActivityIndicator { Color = Color.Gray };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            AbsoluteLayout.SetLayoutFlags(loading, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(loading, new Rectangle(0.5, 0.5, 40, 40));
            absLayout.Children.Add(loading);

            loading_layout = new ContentView
            {
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            absLayout.Children.Add(loading_layout);

            // Main layout
            var mainGrid = new Grid
            {
                Padding = new Thickness(0),
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var cameraSection = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(15),
                BackgroundColor = Color.FromRgb(70, 70, 70)
            };
            Grid.SetRow(cameraSection, 0);
            Grid.SetColumn(cameraSection, 0);

            var imgLayout = new AbsoluteLayout
            {
                WidthRequest = 200,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(5)
            };
            imgLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowImgLayout");
            var debugTap = new TapGestureRecognizer();
            debugTap.SetBinding(TapGestureRecognizer.CommandProperty, "DebugCommand");
            imgLayout.GestureRecognizers.Add(debugTap);

            liveCamera = new LiveCameraView();
            liveCamera.SetValue(LiveCameraView.CameraProperty, CameraOptions.Front);
            liveCamera.SetValue(LiveCameraView.AutoRunProperty, false);
            AbsoluteLayout.SetLayoutFlags(liveCamera, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(liveCamera, new Rectangle(0, 0, 1, 1));
            liveCamera.SetBinding(VisualElement.IsVisibleProperty, "IsCamaraOpen");
            imgLayout.Children.Add(liveCamera);

            var genericProfile = new CachedImage { Source = ImageSource.FromFile("profile_generic.png") };
            AbsoluteLayout.SetLayoutFlags(genericProfile, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(genericProfile, new Rectangle(0, 0, 1, 1));
            genericProfile.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCamaraOpen", converter: boolInvert));
            genericProfile.Transformations.Add(new CircleTransformation());
            imgLayout.Children.Add(genericProfile);

            var checkInOutImage = new CachedImage { Aspect = Aspect.AspectFill };
            checkInOutImage.SetBinding(CachedImage.SourceProperty, "CheckInOutImageSource");
            AbsoluteLayout.SetLayoutFlags(checkInOutImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(checkInOutImage, new Rectangle(0, 0, 1, 1));
            checkInOutImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckInMode", converter: boolInvert));
            var pictureTap = new TapGestureRecognizer();
            pictureTap.SetBinding(TapGestureRecognizer.CommandProperty, "PictureCommand");
            checkInOutImage.GestureRecognizers.Add(pictureTap);
            checkInOutImage.Transformations.Add(new CircleTransformation());
            imgLayout.Children.Add(checkInOutImage);

            imgFocus = new Image
            {
                Source = ImageSource.FromFile("focus_trans.png"),
                Aspect = Aspect.Fill
            };
            imgFocus.SetBinding(VisualElement.IsVisibleProperty, "IsCamaraOpen");
            AbsoluteLayout.SetLayoutFlags(imgFocus, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(imgFocus, new Rectangle(0.5, 0.5, 105, 140));
            imgLayout.Children.Add(imgFocus);

            cameraSection.Children.Add(imgLayout);

            var cameraButtons = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 5,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var switchFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                WidthRequest = 30,
                HeightRequest = 30
            };
            switchFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCamaraOpen");
            var switchFrameTap = new TapGestureRecognizer();
            switchFrameTap.SetBinding(TapGestureRecognizer.CommandProperty, "SwitchCommand");
            switchFrame.GestureRecognizers.Add(switchFrameTap);
            var switchIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            switchIcon.SetValue(IconImage.IconProperty, "fa-refresh");
            switchIcon.SetValue(IconImage.IconSizeProperty, 20d);
            switchIcon.SetValue(IconImage.IconColorProperty, Color.Gray);
            var switchIconTap = new TapGestureRecognizer();
            switchIconTap.SetBinding(TapGestureRecognizer.CommandProperty, "SwitchCommand");
            switchIcon.GestureRecognizers.Add(switchIconTap);
            switchFrame.Content = switchIcon;
            cameraButtons.Children.Add(switchFrame);

            var cameraFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(0),
                WidthRequest = 30,
                HeightRequest = 30,
                BackgroundColor = Color.White
            };
            cameraFrame.SetBinding(VisualElement.IsVisibleProperty, "IsShowCameraButton");
            var cameraFrameTap = new TapGestureRecognizer();
            cameraFrameTap.SetBinding(TapGestureRecognizer.CommandProperty, "LiveCameraCommand");
            cameraFrame.GestureRecognizers.Add(cameraFrameTap);
            var cameraIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            cameraIcon.SetBinding(IconImage.IconProperty, "LiveCameraIcon");
            cameraIcon.SetValue(IconImage.IconSizeProperty, 20d);
            cameraIcon.SetValue(IconImage.IconColorProperty, Color.Gray);
            var cameraIconTap = new TapGestureRecognizer();
            cameraIconTap.SetBinding(TapGestureRecognizer.CommandProperty, "LiveCameraCommand");
            cameraIcon.GestureRecognizers.Add(cameraIconTap);
            cameraFrame.Content = cameraIcon;
            cameraButtons.Children.Add(cameraFrame);

            cameraSection.Children.Add(cameraButtons);
            mainGrid.Children.Add(cameraSection);

            // Clocking data
            var scroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = new Thickness(0),
                BackgroundColor = lightGray
            };
            Grid.SetRow(scroll, 1);
            Grid.SetColumn(scroll, 0);

            var dataGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0),
                BackgroundColor = Color.White,
                RowSpacing = 12
            };
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dataGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            dataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var headerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10),
                BackgroundColor = lightGray
            };
            Grid.SetRow(headerLayout, 0);
            Grid.SetColumn(headerLayout, 0);
            Grid.SetColumnSpan(headerLayout, 2);
            headerLayout.Children.Add(new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "lblClockingData" }).ProvideValue(null),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });

            var checkInOutFrame = new Frame
            {
                Padding = new Thickness(0),
                HeightRequest = 30,
                WidthRequest = 100,
                HasShadow = false,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            checkInOutFrame.SetBinding(VisualElement.BackgroundColorProperty, "CheckInOutBackColor");
            checkInOutFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckInMode", converter: boolInvert));
            var checkInOutLabel = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            checkInOutLabel.SetBinding(Label.TextProperty, "CheckInOutText");
            checkInOutFrame.Content = checkInOutLabel;
            headerLayout.Children.Add(checkInOutFrame);
            dataGrid.Children.Add(headerLayout);

            var dateTimeCaption = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "lblDateTime" }).ProvideValue(null),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(dateTimeCaption, 1);
            Grid.SetColumn(dateTimeCaption, 0);
            dataGrid.Children.Add(dateTimeCaption);

            var dateTimeValue = new Label
            {
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(10, 0)
            };
            dateTimeValue.SetBinding(Label.TextProperty, "DatetimeText");
            Grid.SetRow(dateTimeValue, 1);
            Grid.SetColumn(dateTimeValue, 1);
            dataGrid.Children.Add(dateTimeValue);

            var separator = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Margin = new Thickness(0),
                BackgroundColor = Color.FromRgb(239, 239, 239)
            };
            Grid.SetRow(separator, 2);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            dataGrid.Children.Add(separator);

            var beaconCaption = new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "lblBLEName" }).ProvideValue(null),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(beaconCaption, 3);
            Grid.SetColumn(beaconCaption, 0);
            dataGrid.Children.Add(beaconCaption);

            var beaconValue = new Label
            {
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(10, 0)
            };
            beaconValue.SetBinding(Label.TextProperty, "BeaconName");
            Grid.SetRow(beaconValue, 3);
            Grid.SetColumn(beaconValue, 1);
            dataGrid.Children.Add(beaconValue);

            var remarkHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10),
                BackgroundColor = lightGray
            };
            Grid.SetRow(remarkHeader, 4);
            Grid.SetColumn(remarkHeader, 0);
            Grid.SetColumnSpan(remarkHeader, 2);
            remarkHeader.Children.Add(new Label
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "lblRemark" }).ProvideValue(null),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            });
            dataGrid.Children.Add(remarkHeader);

            var remarkLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(10, 5)
            };
            Grid.SetRow(remarkLayout, 5);
            Grid.SetColumn(remarkLayout, 0);
            Grid.SetColumnSpan(remarkLayout, 2);

            var remarkFrame = new Frame
            {
                CornerRadius = 5,
                BorderColor = lightGray,
                Padding = new Thickness(0),
                HasShadow = false
            };
            ediName = new Editor
            {
                TextColor = Color.Black,
                MinimumHeightRequest = 100,
                HeightRequest = 100
            };
            ediName.SetBinding(Editor.TextProperty, "Detail", BindingMode.TwoWay);
            ediName.SetBinding(VisualElement.IsEnabledProperty, "IsCheckInMode");
            ediName.Focused += ediName_Focused;
            ediName.Unfocused += ediName_Unfocused;
            remarkFrame.Content = ediName;
            remarkLayout.Children.Add(remarkFrame);

            var remainingLength = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = 14,
                TextColor = Color.Gray
            };
            remainingLength.SetBinding(Label.TextProperty, "RemaingDetailLength");
            remainingLength.SetBinding(VisualElement.IsVisibleProperty, "IsCheckInMode");
            remarkLayout.Children.Add(remainingLength);
            dataGrid.Children.Add(remarkLayout);

            var footer = new StackLayout
            {
                Padding = new Thickness(10),
                BackgroundColor = lightGray
            };
            Grid.SetRow(footer, 6);
            Grid.SetColumn(footer, 0);
            Grid.SetColumnSpan(footer, 2);
            dataGrid.Children.Add(footer);

            scroll.Content = dataGrid;
            mainGrid.Children.Add(scroll);

            // Buttons
            btn_layout = new Grid
            {
                Padding = new Thickness(5),
                BackgroundColor = lightGray
            };
            Grid.SetRow(btn_layout, 2);
            Grid.SetColumn(btn_layout, 0);
            btn_layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            btn_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            btn_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var btnClockIn = new Button
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "btnBLEClockIn" }).ProvideValue(null),
                Style = (Style)Application.Current.Resources["btnGreen"]
            };
            Grid.SetRow(btnClockIn, 0);
            Grid.SetColumn(btnClockIn, 0);
            btnClockIn.SetBinding(Button.CommandProperty, "CheckInCommand");
            btnClockIn.SetBinding(VisualElement.IsVisibleProperty, "IsCheckInMode");
            btn_layout.Children.Add(btnClockIn);

            var btnClockOut = new Button
            {
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = "btnBLEClockOut" }).ProvideValue(null),
                Style = (Style)Application.Current.Resources["btnRed"]
            };
            Grid.SetRow(btnClockOut, 0);
            Grid.SetColumn(btnClockOut, 1);
            btnClockOut.SetBinding(Button.CommandProperty, "CheckOutCommand");
            btnClockOut.SetBinding(VisualElement.IsVisibleProperty, "IsCheckInMode");
            btn_layout.Children.Add(btnClockOut);

            mainGrid.Children.Add(btn_layout);
            absLayout.Children.Add(mainGrid);

            Content = absLayout;
        }

    }
}
