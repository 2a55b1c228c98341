/*
 * Builds a clock-in/clock-out page entirely in code: an absolute layout whose bottom child is a
 * three-row grid (camera panel, scrollable clocking details, submit bar), with a face-check panel,
 * a spinner and a half-opaque dimming layer above it. Most visible state comes from bindings to
 * property names on the page's binding context: photo sources, step colours, spinner state, camera
 * visibility and commands. Renaming such a property there silently breaks the link here. Static
 * helpers build the repeated pieces and attach their bindings. Labels with translation keys are
 * resolved once, during construction.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading.Tasks;

using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.Models;
using MobileTAv4.Views;
using MobileTAv4.Helpers;
using MobileTAv4.ViewModels;
using MobileTAv4.Resources.Language;
using MobileTAv4.Converters;
using Xamarin.Essentials;
using FFImageLoading.Transformations;
using FFImageLoading.Forms;
using SkiaSharp;
using FFImageLoading;
using MobileTAv4.Services;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInOutPhotoPage : ContentPage, IMemoryCleaner
    {
        static readonly Color SectionColor = Color.FromHex("#E2E1E1");
        static readonly Color CameraPanelColor = Color.FromHex("#464646");

        /// <summary>
        /// Count of Entry_TextChanged calls still waiting out their delay; zero means none are
        /// pending.
        /// </summary>
        int progress = 0;
        bool isLoading = false;

        bool objectView = false;

        AbsoluteLayout absLayout = null!;
        Frame framLoading = null!;
        Image profile_img = null!;
        Image clocking_img = null!;
        ActivityIndicator loading_detect = null!;
        ActivityIndicator loading = null!;
        ContentView loading_layout = null!;
        LiveCameraView liveCamera = null!;
        Image imgFocus = null!;
        Editor ediName = null!;
        StackLayout btn_layout = null!;

        public CheckInOutPhotoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Paint order matters here: the face panel, spinner and dimming layer are added first, and
        /// the main grid is then inserted at index 0 so it sits beneath them. The dimming layer is
        /// the last child, so when IsLoading is true it also draws over the spinner and any visible
        /// face panel. Bindings are path strings, resolved against whatever BindingContext the page
        /// later receives.
        /// </summary>
        private void InitializeComponent()
        {
            var invertConverter = new InvertBoolenConverter();

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            Resources = new ResourceDictionary();
            Resources.Add(labelStyle);
            Resources.Add("boolInvert", invertConverter);

            ControlTemplate = (ControlTemplate)Application.Current.Resources["MemoryFooterTemplate"];
            Title = Translate("menuGPSClocking");

            absLayout = new AbsoluteLayout();

            // face check panel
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

            profile_img = CreatePhotoImage("ProfileImageSource");
            faceLayout.Children.Add(profile_img);

            clocking_img = CreatePhotoImage("CheckInOutImageSource");
            faceLayout.Children.Add(clocking_img);

            var faceFocus = new Image
            {
                Source = Xamarin.Forms.ImageSource.FromFile("focus_trans.png"),
                Aspect = Aspect.Fill
            };
            AbsoluteLayout.SetLayoutFlags(faceFocus, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(faceFocus, new Rectangle(0.5, 57, 94.5, 126));
            faceLayout.Children.Add(faceFocus);

            var stepsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Spacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(stepsLayout, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(stepsLayout, new Rectangle(0.5, 220, AbsoluteLayout.AutoSize, 30));
            stepsLayout.Children.Add(CreateStepFrame("1", "State1BackColor"));
            stepsLayout.Children.Add(CreateStepLine("State2BackColor"));
            stepsLayout.Children.Add(CreateStepFrame("2", "State2BackColor"));
            stepsLayout.Children.Add(CreateStepLine("State3BackColor"));
            stepsLayout.Children.Add(CreateStepFrame("3", "State3BackColor"));
            faceLayout.Children.Add(stepsLayout);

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

            // loading overlay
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

            // main content
            var mainGrid = new Grid
            {
                Padding = 0,
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // camera panel
            var cameraPanel = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 15,
                BackgroundColor = CameraPanelColor
            };
            Grid.SetRow(cameraPanel, 0);
            Grid.SetColumn(cameraPanel, 0);

            var cameraLayout = new AbsoluteLayout
            {
                WidthRequest = 200,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = 5
            };
            cameraLayout.SetBinding(VisualElement.IsVisibleProperty, "ShowImgLayout");
            var debugTap = new TapGestureRecognizer();
            debugTap.SetBinding(TapGestureRecognizer.CommandProperty, "DebugCommand");
            cameraLayout.GestureRecognizers.Add(debugTap);

            liveCamera = new LiveCameraView();
            liveCamera.SetValue(LiveCameraView.CameraProperty, CameraOptions.Front);
            liveCamera.SetValue(LiveCameraView.AutoRunProperty, false);
            AbsoluteLayout.SetLayoutFlags(liveCamera, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(liveCamera, new Rectangle(0, 0, 1, 1));
            liveCamera.SetBinding(VisualElement.IsVisibleProperty, "IsCamaraOpen");
            cameraLayout.Children.Add(liveCamera);

            var profilePlaceholder = new CachedImage
            {
                Source = Xamarin.Forms.ImageSource.FromFile("profile_generic.png")
            };
            AbsoluteLayout.SetLayoutFlags(profilePlaceholder, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(profilePlaceholder, new Rectangle(0, 0, 1, 1));
            profilePlaceholder.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCamaraOpen", converter: invertConverter));
            profilePlaceholder.Transformations.Add(new CircleTransformation());
            cameraLayout.Children.Add(profilePlaceholder);

            imgFocus = new Image
            {
                Source = Xamarin.Forms.ImageSource.FromFile("focus_trans.png"),
                Aspect = Aspect.Fill
            };
            imgFocus.SetBinding(VisualElement.IsVisibleProperty, "IsCamaraOpen");
            AbsoluteLayout.SetLayoutFlags(imgFocus, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(imgFocus, new Rectangle(0.5, 0.5, 105, 140));
            cameraLayout.Children.Add(imgFocus);

            cameraPanel.Children.Add(cameraLayout);

            var cameraButtons = new StackLayout
            {
                Padding = 5,
                Spacing = 5,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var switchIcon = new IconImage();
            switchIcon.SetValue(IconImage.IconProperty, "fa-refresh");
            var switchFrame = CreateIconFrame(switchIcon, "SwitchCommand");
            switchFrame.SetBinding(VisualElement.IsVisibleProperty, "IsCamaraOpen");
            cameraButtons.Children.Add(switchFrame);

            var cameraIcon = new IconImage();
            cameraIcon.SetBinding(IconImage.IconProperty, "LiveCameraIcon");
            var cameraFrame = CreateIconFrame(cameraIcon, "LiveCameraCommand");
            cameraFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRequirePic", converter: invertConverter));
            cameraButtons.Children.Add(cameraFrame);

            cameraPanel.Children.Add(cameraButtons);
            mainGrid.Children.Add(cameraPanel);

            // clocking details
            var detailScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = 0,
                BackgroundColor = SectionColor
            };
            Grid.SetRow(detailScroll, 1);
            Grid.SetColumn(detailScroll, 0);

            var detailGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = 0,
                BackgroundColor = Color.White,
                RowSpacing = 12
            };
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var clockingHeader = CreateSectionRow(0);
            var clockingLabel = CreateSectionLabel("lblClockingData");
            clockingLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            clockingHeader.Children.Add(clockingLabel);

            var checkInOutFrame = new Frame
            {
                Padding = 0,
                HeightRequest = 30,
                WidthRequest = 100,
                HasShadow = false,
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            checkInOutFrame.SetBinding(VisualElement.BackgroundColorProperty, "CheckInOutBackColor");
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
            clockingHeader.Children.Add(checkInOutFrame);
            detailGrid.Children.Add(clockingHeader);

            var dateTimeLabel = new Label
            {
                Text = Translate("lblDateTime"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(dateTimeLabel, 1);
            Grid.SetColumn(dateTimeLabel, 0);
            detailGrid.Children.Add(dateTimeLabel);

            var dateTimeValue = new Label
            {
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.End,
                Margin = new Thickness(10, 0),
                LineBreakMode = LineBreakMode.WordWrap
            };
            dateTimeValue.SetBinding(Label.TextProperty, "DatetimeText");
            Grid.SetRow(dateTimeValue, 1);
            Grid.SetColumn(dateTimeValue, 1);
            detailGrid.Children.Add(dateTimeValue);

            var addressHeader = CreateSectionRow(2);
            addressHeader.Children.Add(CreateSectionLabel("lblAddress"));
            detailGrid.Children.Add(addressHeader);

            var addressValue = new Label
            {
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(10, 0),
                LineBreakMode = LineBreakMode.WordWrap
            };
            addressValue.SetBinding(Label.TextProperty, "AddressText");
            Grid.SetRow(addressValue, 3);
            Grid.SetColumn(addressValue, 0);
            Grid.SetColumnSpan(addressValue, 2);
            detailGrid.Children.Add(addressValue);

            var remarkHeader = CreateSectionRow(4);
            remarkHeader.Children.Add(CreateSectionLabel("lblRemark"));
            detailGrid.Children.Add(remarkHeader);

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
                BorderColor = SectionColor,
                Padding = 0,
                HasShadow = false
            };
            ediName = new Editor
            {
                TextColor = Color.Black,
                MinimumHeightRequest = 100,
                HeightRequest = 100
            };
            ediName.SetBinding(Editor.TextProperty, "Detail", BindingMode.TwoWay);
            ediName.Focused += ediName_Focused;
            ediName.Unfocused += ediName_Unfocused;
            remarkFrame.Content = ediName;
            remarkLayout.Children.Add(remarkFrame);

            var remainingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = 14,
                TextColor = Color.Gray
            };
            remainingLabel.SetBinding(Label.TextProperty, "RemaingDetailLength");
            remarkLayout.Children.Add(remainingLabel);
            detailGrid.Children.Add(remarkLayout);

            var bottomRow = new StackLayout
            {
                Padding = 10,
                BackgroundColor = SectionColor
            };
            Grid.SetRow(bottomRow, 6);
            Grid.SetColumn(bottomRow, 0);
            Grid.SetColumnSpan(bottomRow, 2);
            detailGrid.Children.Add(bottomRow);

            detailScroll.Content = detailGrid;
            mainGrid.Children.Add(detailScroll);

            // submit
            btn_layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 5,
                BackgroundColor = SectionColor
            };
            Grid.SetRow(btn_layout, 2);
            Grid.SetColumn(btn_layout, 0);

            var submitButton = new Button
            {
                Text = Translate("btnSubmit"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            submitButton.SetBinding(Button.CommandProperty, "CheckInOutCommand");
            submitButton.Style = (Style)Application.Current.Resources["btnBlue"];
            btn_layout.Children.Add(submitButton);
            mainGrid.Children.Add(btn_layout);

            absLayout.Children.Insert(0, mainGrid);

            Content = absLayout;
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly with a null service provider; the cast throws if
            // it returns anything other than a string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Profile and clocking photos get identical bounds (horizontally centred, 30 down,
        /// 180x180), so the clocking photo, added later, covers the profile photo whenever both
        /// have a source.
        /// </summary>
        private static Image CreatePhotoImage(string sourcePath)
        {
            var image = new Image
            {
                BackgroundColor = Color.Gray,
                Aspect = Aspect.AspectFill,
                WidthRequest = 180
            };
            image.SetBinding(Image.SourceProperty, sourcePath);
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.XProportional);
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 30, 180, 180));
            return image;
        }

        /// <summary>
        /// A 30x30 frame with corner radius 15 renders as a circle; its colour is bound so the
        /// binding context marks each of the three steps.
        /// </summary>
        private static Frame CreateStepFrame(string text, string colorPath)
        {
            var frame = new Frame
            {
                Padding = 0,
                HasShadow = false,
                WidthRequest = 30,
                HeightRequest = 30,
                CornerRadius = 15,
                VerticalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = text,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 15,
                    Margin = new Thickness(1, 0, 0, 0)
                }
            };
            frame.SetBinding(VisualElement.BackgroundColorProperty, colorPath);
            return frame;
        }

        /// <summary>
        /// The connector before a step shares that step's colour path, e.g. the line before step 2
        /// binds State2BackColor, so line and circle change together.
        /// </summary>
        private static StackLayout CreateStepLine(string colorPath)
        {
            var line = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                HeightRequest = 5,
                WidthRequest = 45,
                VerticalOptions = LayoutOptions.Center
            };
            line.SetBinding(VisualElement.BackgroundColorProperty, colorPath);
            return line;
        }

        /// <summary>
        /// The icon and its frame each get a tap recognizer bound to the same command path, so the
        /// command runs from a tap on either.
        /// </summary>
        private static Frame CreateIconFrame(IconImage icon, string commandPath)
        {
            icon.HorizontalOptions = LayoutOptions.Center;
            icon.VerticalOptions = LayoutOptions.Center;
            icon.SetValue(IconImage.IconSizeProperty, 20d);
            icon.SetValue(IconImage.IconColorProperty, Color.Gray);
            var iconTap = new TapGestureRecognizer();
            iconTap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            icon.GestureRecognizers.Add(iconTap);

            var frame = new Frame
            {
                CornerRadius = 10,
                Padding = 0,
                BackgroundColor = Color.White,
                WidthRequest = 30,
                HeightRequest = 30
            };
            var frameTap = new TapGestureRecognizer();
            frameTap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            frame.GestureRecognizers.Add(frameTap);
            frame.Content = icon;
            return frame;
        }

        /// <summary>
        /// Header rows span both detail-grid columns; the row index must match one of the rows
        /// defined in InitializeComponent.
        /// </summary>
        private static StackLayout CreateSectionRow(int row)
        {
            var section = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 10,
                BackgroundColor = SectionColor
            };
            Grid.SetRow(section, row);
            Grid.SetColumn(section, 0);
            Grid.SetColumnSpan(section, 2);
            return section;
        }

        private static Label CreateSectionLabel(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

       
        private void LiveCameraView_OnCameraLoaded(object sender, EventArgs e)
        {
        }
        

        /// <summary>
        /// Each text change increments the counter, waits 500 ms, then decrements it, so only the
        /// call whose wait ends last finds zero. Example: changes at 0 ms and 300 ms raise it to 2;
        /// at 500 ms the first call drops it to 1 and returns; at 800 ms the second call reaches 0.
        /// </summary>
        async void Entry_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // Equal old and new text raises no count and leaves the counter untouched.
            if (e.NewTextValue != e.OldTextValue)
            {
                progress++;
                await Task.Delay(500);
                progress--;

                if (progress == 0)
                {
                }
                else
                {
                    return;
                }


            }
        }

        private void ediName_Focused(object sender, FocusEventArgs e)
        {
        }

        private void ediName_Unfocused(object sender, FocusEventArgs e)
        {
        }

        public void CleanupPage()
        {
            // Forces a full, blocking collection of every generation whenever the page is cleaned
            // up.
            System.GC.Collect();
        }
    }
}
