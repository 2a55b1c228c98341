/*
 * Builds a leave-request form entirely in code and binds every input, visibility flag and command
 * by path to whatever BindingContext the page receives, so data and actions flow through bindings
 * instead of event handlers. InitializeComponent stacks an error banner, a scrollable form grid
 * and a translucent busy overlay in one AbsoluteLayout, where later children draw above earlier
 * ones. Static helpers place views in grid cells, make gray font icons, attach tap commands and
 * build hour:minute picker pairs. IsAllDay switches between the end-date picker and the time
 * pickers, and IsLoading shows the overlay and disables the full-day switch through the invert
 * converter.
 */
using MobileTAv4.Converters;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using System.Diagnostics;
using System.Linq;
using MobileTAv4.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakeLeavePage : ContentPage, IMemoryCleaner
    {
        /// <summary>
        /// Assigned once in InitializeComponent and kept so the controls stay reachable from the
        /// page.
        /// </summary>
        private AbsoluteLayout absLayout;
        private StackLayout panelError;
        private ScrollView panelScrollView;
        private Label lbSendTo;
        private Grid panel_Manager;
        private Label txtManagerName;
        private IconImage icnManager;
        private Label lbLeaveType;
        private Picker pickerRequestType;
        private Label lbLimit;
        private Label lbLimitValue;
        private Label lbFullday;
        private Xamarin.Forms.Switch swFullDay;
        private Label lbStartDate;
        private DatePicker startDate;
        private Label lbEndDate;
        private DatePicker endDate;
        private Label lbTime;
        private Grid startTimd;
        private Picker pkStartHour;
        private Picker pkStartMin;
        private Grid endTime;
        private Picker pkEndHour;
        private Picker pkEndMin;
        private Label lbDescribe;
        private Editor ediName;
        private Label lbPicture;
        private Image setPic;
        private IconImage ImgClose;
        private IconImage icnRepeat;
        private Button btnSave;
        private ContentView loading_layout;
        private ActivityIndicator loading;

        public TakeLeavePage()
        {
            InitializeComponent();
            Device.SetFlags(new string[] { "Shell_UWP_Experimental", "Shell_iOS_Experimental", "Shell_Android_Experimental" });
        }

        /// <summary>
        /// The form grid has 12 rows and 5 columns: a 1.7-star label column, a 5-unit gap, then two
        /// star columns split by a 3-unit gap, so a span of 3 from column 2 covers both value
        /// columns.
        /// </summary>
        private void InitializeComponent()
        {
            var invertConverter = new InvertBoolenConverter();
            Resources = new ResourceDictionary();
            Resources.Add("cvtInvert", invertConverter);
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MemoryFooterTemplate"];
            Title = Translate("menuTakeLeave");

            // Error banner shown when no approver is configured
            var errorLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };
            errorLabel.SetBinding(Label.TextProperty, "ErrorText");
            var errorBar = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Red,
                Opacity = 0.5,
                Padding = 15,
                Children = { errorLabel }
            };
            panelError = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { errorBar }
            };
            AbsoluteLayout.SetLayoutFlags(panelError, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(panelError, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            panelError.SetBinding(VisualElement.IsVisibleProperty, "HaveNoApprover");

            // Form grid
            var formGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = 30 },
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1.7, GridUnitType.Star) },
                    new ColumnDefinition { Width = 5 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 3 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            // Approver
            lbSendTo = new Label
            {
                Text = Translate("lbSendToTakeLeavePage"),
                TextColor = Color.Black,
                Margin = new Thickness(0, 5),
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Start
            };
            AddToGrid(formGrid, lbSendTo, 0, 0);

            txtManagerName = new Label
            {
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Start
            };
            txtManagerName.SetBinding(Label.TextProperty, "ManagerName");
            icnManager = CreateIcon("fa-caret-down", 15);
            icnManager.HorizontalOptions = LayoutOptions.End;
            icnManager.VerticalOptions = LayoutOptions.Center;
            icnManager.SetBinding(VisualElement.IsVisibleProperty, "ManagerIcon");
            panel_Manager = new Grid
            {
                Padding = 5,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 15 }
                }
            };
            AddToGrid(panel_Manager, txtManagerName, 0, 0);
            AddToGrid(panel_Manager, icnManager, 0, 1);
            AddToGrid(formGrid, panel_Manager, 0, 2, 3);

            // Leave type
            lbLeaveType = new Label
            {
                Text = Translate("lbLeaveType"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            AddToGrid(formGrid, lbLeaveType, 1, 0);

            pickerRequestType = new Picker
            {
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = Translate("pickerRequestType"),
                ItemDisplayBinding = new Binding("DisplayName")
            };
            pickerRequestType.SetBinding(Picker.ItemsSourceProperty, "LeaveTypes");
            pickerRequestType.SetBinding(Picker.SelectedItemProperty, "SelectedLeaveType", BindingMode.TwoWay);
            AddToGrid(formGrid, pickerRequestType, 1, 2, 3);

            // Remaining allowance
            lbLimit = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translate("lbStatisticsTakeLeave"),
                TextColor = Color.Black,
                Margin = new Thickness(0, 5),
                FontAttributes = FontAttributes.Bold
            };
            lbLimit.SetBinding(VisualElement.IsVisibleProperty, "LimitVisible");
            AddToGrid(formGrid, lbLimit, 2, 0);

            lbLimitValue = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 7),
                TextColor = Color.Gray
            };
            lbLimitValue.SetBinding(Label.TextProperty, "Limit");
            lbLimitValue.SetBinding(VisualElement.IsVisibleProperty, "LimitVisible");
            AddToGrid(formGrid, lbLimitValue, 2, 2, 3);

            // Full day
            lbFullday = new Label
            {
                Text = Translate("lbFullday"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            AddToGrid(formGrid, lbFullday, 3, 0);

            swFullDay = new Xamarin.Forms.Switch
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            swFullDay.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, "IsAllDay");
            swFullDay.SetBinding(VisualElement.IsEnabledProperty, "IsLoading", converter: invertConverter);
            AddToGrid(formGrid, swFullDay, 3, 2, 3);

            // Dates
            lbStartDate = new Label
            {
                Text = Translate("lbStartDateTakeLeavePage"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            AddToGrid(formGrid, lbStartDate, 4, 0);

            startDate = new DatePicker
            {
                HeightRequest = 40,
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.Start
            };
            startDate.SetBinding(DatePicker.DateProperty, "StartDate", BindingMode.TwoWay);
            AddToGrid(formGrid, startDate, 5, 0);

            lbEndDate = new Label
            {
                Text = Translate("lbEndDateTakeLeavePage"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End
            };
            lbEndDate.SetBinding(VisualElement.IsVisibleProperty, "IsAllDay");
            AddToGrid(formGrid, lbEndDate, 4, 2, 3);

            endDate = new DatePicker
            {
                HeightRequest = 40,
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.Start
            };
            endDate.SetBinding(DatePicker.MinimumDateProperty, "StartDate");
            endDate.SetBinding(DatePicker.DateProperty, "EndDate", BindingMode.TwoWay);
            endDate.SetBinding(VisualElement.IsVisibleProperty, "IsAllDay");
            AddToGrid(formGrid, endDate, 5, 2, 3);

            // Times
            lbTime = new Label
            {
                Text = Translate("lbTimeTakeLeavePage"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End
            };
            lbTime.SetBinding(VisualElement.IsVisibleProperty, "IsAllDay", converter: invertConverter);
            AddToGrid(formGrid, lbTime, 4, 2, 3);

            pkStartHour = CreateTimePicker("Hours", "SelectedStartHour", "hours");
            pkStartMin = CreateTimePicker("Mins", "SelectedStartMin", "minutes");
            startTimd = CreateTimeGrid(pkStartHour, pkStartMin);
            startTimd.SetBinding(VisualElement.IsVisibleProperty, "IsAllDay", converter: invertConverter);
            AddToGrid(formGrid, startTimd, 5, 2);

            var timeDash = new Label
            {
                Margin = new Thickness(0, 5),
                Text = "-",
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            timeDash.SetBinding(VisualElement.IsVisibleProperty, "IsAllDay", converter: invertConverter);
            AddToGrid(formGrid, timeDash, 5, 3);

            pkEndHour = CreateTimePicker("Hours", "SelectedEndHour", "hours");
            pkEndMin = CreateTimePicker("Mins", "SelectedEndMin", "minutes");
            endTime = CreateTimeGrid(pkEndHour, pkEndMin);
            endTime.SetBinding(VisualElement.IsVisibleProperty, "IsAllDay", converter: invertConverter);
            AddToGrid(formGrid, endTime, 5, 4);

            // Description
            lbDescribe = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                Text = Translate("lbDescribeLeavePage"),
                TextColor = Color.Black,
                WidthRequest = 150,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            AddToGrid(formGrid, lbDescribe, 6, 0);

            ediName = new Editor { TextColor = Color.Gray };
            ediName.SetBinding(Editor.TextProperty, "Detail", BindingMode.TwoWay);
            var descriptionFrame = new Frame
            {
                HeightRequest = 100,
                BorderColor = Color.FromRgb(226, 225, 225),
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                Padding = 0,
                Content = ediName
            };
            AddToGrid(formGrid, descriptionFrame, 7, 0, 5);

            // Picture
            lbPicture = new Label
            {
                Text = Translate("lbPictureLeavePage"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            lbPicture.SetBinding(VisualElement.IsVisibleProperty, "ImgBtnVisible");
            AddToGrid(formGrid, lbPicture, 8, 0);

            var browseIcon = CreateIcon("fa-file-picture-o", 30);
            AbsoluteLayout.SetLayoutFlags(browseIcon, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(browseIcon, new Rectangle(1, 1, 30, 30));
            AddTapCommand(browseIcon, "btnBrowse_Clicked");

            var cameraIcon = CreateIcon("fa-camera", 30);
            AbsoluteLayout.SetLayoutFlags(cameraIcon, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(cameraIcon, new Rectangle(1, 1, 30, 30));
            AddTapCommand(cameraIcon, "btnCamera_Clicked");

            var pictureButtons = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Children = { browseIcon, cameraIcon }
            };
            AbsoluteLayout.SetLayoutFlags(pictureButtons, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(pictureButtons, new Rectangle(0, 0, 1, 1));
            pictureButtons.SetBinding(VisualElement.IsVisibleProperty, "ImgBtnVisible");
            AddToGrid(formGrid, pictureButtons, 8, 2);

            setPic = new Image
            {
                WidthRequest = 200,
                HeightRequest = 200,
                Aspect = Aspect.AspectFit
            };
            setPic.SetBinding(Image.SourceProperty, "GetImage");
            setPic.SetBinding(VisualElement.RotationProperty, "RotatePic");
            var pictureHolder = new StackLayout
            {
                WidthRequest = 200,
                HeightRequest = 200,
                Children = { setPic }
            };

            ImgClose = CreateIcon("fa-close", 30);
            AddTapCommand(ImgClose, "btnCloseImg_Clicked");
            icnRepeat = CreateIcon("fa-repeat", 30);
            AddTapCommand(icnRepeat, "btnRotate_Clicked");
            var pictureTools = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 30,
                Orientation = StackOrientation.Vertical,
                Children = { ImgClose, icnRepeat }
            };
            pictureTools.SetBinding(VisualElement.IsVisibleProperty, "ImgVisible");

            var picturePanel = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Children = { pictureHolder, pictureTools }
            };
            picturePanel.SetBinding(VisualElement.IsVisibleProperty, "ImgVisible");
            AddToGrid(formGrid, picturePanel, 10, 0, 5);

            // Submit
            btnSave = new Button
            {
                Style = (Style)Application.Current.Resources["btnBlue"],
                Text = Translate("btnSubmit"),
                TextColor = Color.White
            };
            btnSave.SetBinding(Button.CommandProperty, "btnSave_Clicked");
            btnSave.SetBinding(VisualElement.IsEnabledProperty, "HaveNoApproverbtn");
            AddToGrid(formGrid, btnSave, 11, 0, 5);

            var formStack = new StackLayout
            {
                Padding = 15,
                Orientation = StackOrientation.Vertical,
                Children = { formGrid }
            };
            AbsoluteLayout.SetLayoutFlags(formStack, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(formStack, new Rectangle(0, 0, 1, 1));

            panelScrollView = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = formStack
            };
            AbsoluteLayout.SetLayoutFlags(panelScrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(panelScrollView, new Rectangle(0, 0, 1, 1));

            // Busy overlay
            loading_layout = new ContentView
            {
                BackgroundColor = Color.Black,
                Opacity = 0.5
            };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            loading = new ActivityIndicator { Color = Color.Gray };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            AbsoluteLayout.SetLayoutFlags(loading, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(loading, new Rectangle(0.5, 0.5, 40, 40));

            absLayout = new AbsoluteLayout();
            absLayout.Children.Add(panelError);
            absLayout.Children.Add(panelScrollView);
            absLayout.Children.Add(loading_layout);
            absLayout.Children.Add(loading);

            Content = absLayout;
        }

        private static string Translate(string key)
        {
            // Resolves a key through the same TranslateExtension that markup would use, with no
            // service provider.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Sets row, column and span before adding. For example, (formGrid, view, 5, 2, 3) fills
        /// row 5 across columns 2 to 4.
        /// </summary>
        private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            Grid.SetColumnSpan(view, columnSpan);
            grid.Children.Add(view);
        }

        /// <summary>
        /// Every icon gets the same gray color; only the glyph name and size vary.
        /// </summary>
        private static IconImage CreateIcon(string icon, double size)
        {
            var image = new IconImage();
            image.SetValue(IconImage.IconProperty, icon);
            image.SetValue(IconImage.IconSizeProperty, size);
            image.SetValue(IconImage.IconColorProperty, Color.Gray);
            return image;
        }

        /// <summary>
        /// The command is looked up by path on the view's inherited BindingContext when the tap
        /// occurs.
        /// </summary>
        private static void AddTapCommand(View view, string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Items show their TimeDisplay value, and the chosen item is written back to selectedPath
        /// through two-way binding.
        /// </summary>
        private static Picker CreateTimePicker(string itemsPath, string selectedPath, string titleKey)
        {
            var picker = new Picker
            {
                HeightRequest = 40,
                MinimumWidthRequest = 30,
                ItemDisplayBinding = new Binding("TimeDisplay"),
                Title = Translate(titleKey),
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.Start
            };
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            picker.SetBinding(Picker.SelectedItemProperty, selectedPath, BindingMode.TwoWay);
            return picker;
        }

        /// <summary>
        /// One 40-unit row holds hour, a 5-unit ":" column and minute, with no column spacing.
        /// </summary>
        private static Grid CreateTimeGrid(Picker hourPicker, Picker minutePicker)
        {
            var separator = new Label
            {
                HeightRequest = 40,
                FontSize = 14,
                Text = ":",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.Gray
            };
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowDefinitions = { new RowDefinition { Height = 40 } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 5 },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            AddToGrid(grid, hourPicker, 0, 0);
            AddToGrid(grid, separator, 0, 1);
            AddToGrid(grid, minutePicker, 0, 2);
            return grid;
        }

        /// <summary>
        /// Satisfies IMemoryCleaner by forcing a full collection; it does not detach bindings or
        /// controls.
        /// </summary>
        public void CleanupPage()
        {
            System.GC.Collect();
        }
    }
}
