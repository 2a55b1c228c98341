/*
 * A time-entry page that lays out its controls in code and lets an employee clock in or out
 * against a server. On construction it posts a notification check, and on success it makes the
 * view model the binding context and starts two more requests: one for entry types and one for the
 * current check status, which fills the date, time and state fields. The clock-in and clock-out
 * buttons confirm with the user, check the type and description, build a query-string URL and post
 * it. On success each one replaces the locally stored TimeEntry records with a single new record,
 * rebuilds the layout, reloads and leaves the page by replacing the main page. Clock-out also
 * starts a time-round request, which computes overtime figures per item and can open a request
 * page. The fields entrydate, real_time and checkin_state are written by GetCheckStatus and read
 * later, so anything that uses them depends on that request having finished.
 */
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.API;
using MobileTAv4.Converters;
using MobileTAv4.Models;
using MobileTAv4.Services;
using MobileTAv4.Resources.Language;
using Xamarin.Forms.Internals;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using System.Globalization;
using MobileTAv4.Helpers;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeEntryPage : ContentPage, Services.IMemoryCleaner
    {
        /// <summary>
        /// The order here matters. InitializeComponent creates every control field, so
        /// loading_BarSetup and the Scrolled subscription must come after it or they would
        /// dereference null. LoadData only starts an async chain, so the constructor returns before
        /// any server data arrives.
        /// </summary>
        public TimeEntryPage()
        {
            InitializeComponent();

            loading_BarSetup();
            LoadData();
            scSetPage.Scrolled += Handle_Scrolled;
        }

        #region == Layout ==
        /// <summary>
        /// Every control field is assigned in InitializeComponent. setClockIn and setClockOut call
        /// that method again, so these references can point to newer control instances than the
        /// ones that existed when an earlier await began.
        /// </summary>
        private AbsoluteLayout absLayout;
        private StackLayout panelError;
        private Grid content_Layout;
        private ScrollView scSetPage;
        private DatePicker dpDate;
        private Label lbDateAuto;
        private StackLayout Panel_iconSelectedDateType;
        private IconImage iconSelectedDateType;
        private Label lbFullName;
        private Label lbTimeAutoHour;
        private Label lbTimeAutoColon;
        private Label lbTimeAutoMin;
        private CustomTimePicker tpTime;
        private StackLayout Panel_iconSelectedTimeType;
        private IconImage iconSelectedTimeType;
        private Label lbType;
        private Picker pEntryTypes;
        private Label lbProject;
        private StackLayout lbProject_Panel;
        private IconImage icnSearch;
        private Label lbDescribe;
        private Editor ediDetail;
        private Label lbSendTo;
        private Grid panel_Manager;
        private Label txtManagerName;
        private IconImage icnManager;
        private StackLayout panelBtn;
        private Grid btn_layout;
        private Button btnClockIn;
        private Button btnClockOut;
        private ActivityIndicator loading;
        private ContentView loading_layout;

        /// <summary>
        /// Creates a TranslateExtension for the key, calls ProvideValue with a null service
        /// provider and casts the result to string. A non-string result makes the cast throw. It
        /// runs inside InitializeComponent, so every static label text is fixed when the layout is
        /// built.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        /// <summary>
        /// Replaces Resources, takes the footer ControlTemplate and the button styles from the
        /// application resources (the indexer throws if a key is missing), and adds a refresh
        /// toolbar item. It then fills one AbsoluteLayout in this order: error banner, full-size
        /// scrolling content, bottom button bar, centred spinner, full-size dimming overlay.
        /// Children added later are drawn above earlier ones. The 80-unit bottom padding on the
        /// ScrollView lets the last fields scroll clear of the button bar. The bindings name
        /// view-model properties but resolve nothing until GetStandardTime sets BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("cvtInvert", new InvertBoolenConverter());
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MemoryFooterTemplate"];
            Title = Translate("menuTimeEntry");

            var refreshItem = new IconToolbarItem();
            refreshItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fa-rotate-left");
            refreshItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            refreshItem.Clicked += (s, e) => Refresh_Click();
            ToolbarItems.Add(refreshItem);

            absLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Error banner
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

            var errorBox = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Red,
                Opacity = 0.5,
                Padding = new Thickness(15)
            };
            errorBox.Children.Add(errorLabel);

            panelError = new StackLayout { Orientation = StackOrientation.Vertical };
            AbsoluteLayout.SetLayoutFlags(panelError, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(panelError, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            panelError.SetBinding(VisualElement.IsVisibleProperty, "HaveNoApprover");
            panelError.Children.Add(errorBox);
            absLayout.Children.Add(panelError);

            // Content
            content_Layout = new Grid();
            AbsoluteLayout.SetLayoutFlags(content_Layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(content_Layout, new Rectangle(0, 0, 1, 1));
            content_Layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            content_Layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            scSetPage = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 80),
                BackgroundColor = Color.FromHex("#E2E1E1")
            };

            var pageGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0),
                BackgroundColor = Color.White
            };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var background = new Image
            {
                Source = "Time_Entry_BG.png",
                Aspect = Aspect.AspectFill,
                WidthRequest = 200,
                HeightRequest = 100
            };
            Grid.SetRowSpan(background, 2);
            pageGrid.Children.Add(background, 0, 0);

            // Date
            var dateGrid = new Grid { Padding = new Thickness(0, 15, 0, 0) };
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

            dpDate = new DatePicker
            {
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 65,
                TextColor = Color.Gray,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            dpDate.SetBinding(DatePicker.DateProperty, "EntryDate", BindingMode.TwoWay);
            dateGrid.Children.Add(dpDate, 0, 0);

            lbDateAuto = new Label
            {
                Margin = new Thickness(15, 0, 0, 0),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 40
            };
            lbDateAuto.SetBinding(Label.TextProperty, "DateAuto");
            dateGrid.Children.Add(lbDateAuto, 0, 0);

            Panel_iconSelectedDateType = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                HeightRequest = 50,
                VerticalOptions = LayoutOptions.Center
            };
            iconSelectedDateType = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            iconSelectedDateType.SetValue(IconImage.IconProperty, "fa-calendar");
            iconSelectedDateType.SetValue(IconImage.IconSizeProperty, 25d);
            iconSelectedDateType.SetValue(IconImage.IconColorProperty, Color.White);
            Panel_iconSelectedDateType.Children.Add(iconSelectedDateType);
            dateGrid.Children.Add(Panel_iconSelectedDateType, 1, 0);

            lbFullName = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Start,
                FontSize = 35,
                Margin = new Thickness(15, -10, 0, 0)
            };
            lbFullName.SetBinding(Label.TextProperty, "FulldayAuto");
            dateGrid.Children.Add(lbFullName, 0, 1);

            pageGrid.Children.Add(dateGrid, 0, 0);

            // Time
            var timeGrid = new Grid { Padding = new Thickness(0, 0, 0, 15) };
            timeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            timeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            timeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

            var timeDigits = new Grid { Margin = new Thickness(15, 0, 0, 0) };
            timeDigits.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            timeDigits.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            timeDigits.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            timeDigits.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            lbTimeAutoHour = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End,
                FontSize = 55
            };
            lbTimeAutoHour.SetBinding(Label.TextProperty, "TimeAutoH");
            timeDigits.Children.Add(lbTimeAutoHour, 0, 0);

            lbTimeAutoColon = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = ":",
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 50
            };
            lbTimeAutoColon.SetBinding(VisualElement.IsVisibleProperty, "ShowColon");
            timeDigits.Children.Add(lbTimeAutoColon, 1, 0);

            lbTimeAutoMin = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 55
            };
            lbTimeAutoMin.SetBinding(Label.TextProperty, "TimeAutoM");
            timeDigits.Children.Add(lbTimeAutoMin, 2, 0);

            timeGrid.Children.Add(timeDigits, 0, 0);

            tpTime = new CustomTimePicker
            {
                Format = "HH:mm",
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.Gray,
                IsVisible = false
            };
            tpTime.SetBinding(TimePicker.TimeProperty, "EntryTime", BindingMode.TwoWay);
            tpTime.TimeSelected += tpTime_TimeSelected;
            timeGrid.Children.Add(tpTime, 0, 0);

            Panel_iconSelectedTimeType = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 50
            };
            iconSelectedTimeType = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            iconSelectedTimeType.SetValue(IconImage.IconProperty, "fa-clock-o");
            iconSelectedTimeType.SetValue(IconImage.IconSizeProperty, 25d);
            iconSelectedTimeType.SetValue(IconImage.IconColorProperty, Color.White);
            Panel_iconSelectedTimeType.Children.Add(iconSelectedTimeType);
            timeGrid.Children.Add(Panel_iconSelectedTimeType, 1, 0);

            pageGrid.Children.Add(timeGrid, 0, 1);

            // Form
            var formGrid = new Grid { Padding = new Thickness(15, 0, 15, 0) };
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
            formGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            lbType = new Label
            {
                Text = Translate("lbTypeTimeEntryPage"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            formGrid.Children.Add(lbType, 0, 0);

            pEntryTypes = new Picker
            {
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Title = Translate("pEntryTypes")
            };
            pEntryTypes.SetBinding(Picker.ItemsSourceProperty, "EntryTypes");
            pEntryTypes.SetBinding(Picker.SelectedItemProperty, "SelectedEntryType");
            pEntryTypes.ItemDisplayBinding = new Binding("ShowData");
            formGrid.Children.Add(pEntryTypes, 2, 0);

            lbProject = new Label
            {
                HeightRequest = 40,
                Text = Translate("ProjectOnSitePage"),
                TextColor = Color.Black,
                WidthRequest = 150,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            lbProject.SetBinding(VisualElement.IsVisibleProperty, "ProjectVisible");
            formGrid.Children.Add(lbProject, 0, 1);

            lbProject_Panel = new StackLayout { Orientation = StackOrientation.Horizontal };
            lbProject_Panel.SetBinding(VisualElement.IsVisibleProperty, "ProjectVisible");
            Grid.SetColumnSpan(lbProject_Panel, 3);

            var projectEntry = new Entry
            {
                HeightRequest = 40,
                FontSize = 14,
                InputTransparent = true,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            projectEntry.SetBinding(Entry.TextProperty, "SelectedProject.projectName", BindingMode.TwoWay);
            projectEntry.SetBinding(VisualElement.IsVisibleProperty, "ProjectVisible");
            lbProject_Panel.Children.Add(projectEntry);

            icnSearch = new IconImage
            {
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.End
            };
            icnSearch.SetValue(IconImage.IconProperty, "fa-search");
            icnSearch.SetValue(IconImage.IconSizeProperty, 30d);
            icnSearch.SetValue(IconImage.IconColorProperty, Color.Gray);
            icnSearch.SetBinding(VisualElement.IsVisibleProperty, "ProjectVisible");
            lbProject_Panel.Children.Add(icnSearch);

            formGrid.Children.Add(lbProject_Panel, 0, 2);

            lbDescribe = new Label
            {
                Margin = new Thickness(0, 10, 0, 0),
                Text = Translate("lbDescribeTimeEntryPage"),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumnSpan(lbDescribe, 3);
            formGrid.Children.Add(lbDescribe, 0, 3);

            ediDetail = new Editor { TextColor = Color.Gray };
            ediDetail.SetBinding(Editor.TextProperty, "Detail", BindingMode.TwoWay);

            var detailFrame = new Frame
            {
                BorderColor = Color.FromHex("#E2E1E1"),
                HasShadow = false,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Content = ediDetail
            };
            Grid.SetColumnSpan(detailFrame, 3);
            formGrid.Children.Add(detailFrame, 0, 4);

            var sendToPanel = new StackLayout();
            Grid.SetColumnSpan(sendToPanel, 3);

            var sendToGrid = new Grid();
            sendToGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            sendToGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            sendToGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            lbSendTo = new Label
            {
                Text = Translate("lbSendToTimeEntryPage"),
                TextColor = Color.Black,
                Margin = new Thickness(0, 5),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start
            };
            sendToGrid.Children.Add(lbSendTo, 0, 0);

            panel_Manager = new Grid { Padding = new Thickness(5) };
            panel_Manager.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            panel_Manager.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            panel_Manager.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });

            txtManagerName = new Label
            {
                TextColor = Color.Gray,
                VerticalTextAlignment = TextAlignment.Start
            };
            txtManagerName.SetBinding(Label.TextProperty, "ManagerName");
            panel_Manager.Children.Add(txtManagerName, 0, 0);

            icnManager = new IconImage
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            icnManager.SetValue(IconImage.IconProperty, "fa-caret-down");
            icnManager.SetValue(IconImage.IconSizeProperty, 15d);
            icnManager.SetValue(IconImage.IconColorProperty, Color.Gray);
            icnManager.SetBinding(VisualElement.IsVisibleProperty, "ManagerIcon");
            panel_Manager.Children.Add(icnManager, 1, 0);

            sendToGrid.Children.Add(panel_Manager, 1, 0);
            sendToPanel.Children.Add(sendToGrid);
            formGrid.Children.Add(sendToPanel, 0, 5);

            pageGrid.Children.Add(formGrid, 0, 2);

            scSetPage.Content = pageGrid;
            content_Layout.Children.Add(scSetPage, 0, 0);
            absLayout.Children.Add(content_Layout);

            // Buttons
            panelBtn = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromHex("#BFFFFFFF"),
                Padding = new Thickness(0),
                Spacing = 0,
                Margin = new Thickness(0)
            };
            AbsoluteLayout.SetLayoutFlags(panelBtn, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(panelBtn, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));

            btn_layout = new Grid { Padding = new Thickness(15, 12) };
            btn_layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            btn_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            btn_layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            btnClockIn = new Button { Text = Translate("btnClockIn") };
            btnClockIn.Clicked += btnClockIn_Clicked;
            btnClockIn.SetBinding(VisualElement.IsEnabledProperty, "HaveNoApproverbtn");
            btnClockIn.Style = (Style)Application.Current.Resources["btnGreen"];
            btn_layout.Children.Add(btnClockIn, 0, 0);

            btnClockOut = new Button { Text = Translate("btnClockOut") };
            btnClockOut.Clicked += btnClockOut_Clicked;
            btnClockOut.SetBinding(VisualElement.IsEnabledProperty, "HaveNoApproverbtn");
            btnClockOut.Style = (Style)Application.Current.Resources["btnRed"];
            btn_layout.Children.Add(btnClockOut, 1, 0);

            panelBtn.Children.Add(btn_layout);
            absLayout.Children.Add(panelBtn);

            // Loading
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

            Content = absLayout;
        }
        #endregion

        #region == General ==
        /// <summary>
        /// Runs right after the layout is built, so the page starts with neither the dim overlay
        /// nor the red banner showing. GetStandardTime sets the banner again once the server
        /// answers.
        /// </summary>
        private void loading_BarSetup()
        {
            loading_layout.IsVisible = false;
            panelError.IsVisible = false;
        }

        /// <summary>
        /// Toggles only the dim overlay. The spinner's own visibility follows the IsLoading
        /// binding, not this call.
        /// </summary>
        private void loading_Visible(bool isVisible)
        {
            loading_layout.IsVisible = isVisible;
        }

        private void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            var myScroll = (ScrollView)sender;
        }

        #endregion

        #region == Data ==
        /// <summary>
        /// vModel is the binding context and makes the notification, entry-type, process and
        /// time-round requests. vModel_ck is used only for the check-status request. Field
        /// initializers run before the constructor body, so both exist by the time LoadData runs.
        /// </summary>
        ViewModels.ViewModel_TimeEntry vModel = new ViewModels.ViewModel_TimeEntry();
        ViewModels.ViewModel_CheckNoti vModel_ck = new ViewModels.ViewModel_CheckNoti();

        /// <summary>
        /// Clears the image on both buttons, but only on iOS. Any exception is swallowed, so
        /// cleanup never throws to its caller.
        /// </summary>
        public void CleanupPage()
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS
                    && null != btnClockIn.Image)
                {
                    btnClockIn.Image = null;
                }
                if (Device.RuntimePlatform == Device.iOS
                    && null != btnClockOut.Image)
                {
                    btnClockOut.Image = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Starts GetStandardTime without awaiting it. That method is async void, so callers cannot
        /// wait for it or catch its errors.
        /// </summary>
        private void LoadData()
        {
            GetStandardTime();
        }

        /// <summary>
        /// Shows the overlay and posts the notification check. On SYS-200 it starts GetType and
        /// GetCheckStatus without awaiting either, so they run concurrently and each one hides the
        /// overlay when it ends. The overlay can therefore disappear while the other request is
        /// still pending. On any other code, or a null result, it shows an alert and hides the
        /// overlay itself.
        /// </summary>
        private async void GetStandardTime()
        {
            loading_Visible(true);
            // Settings.UserID is concatenated into the query as is, without escaping.
            var url = Constants.API_URL + Constants.API_CHECKNOTI + "?compID="
                + Settings.UserID;
            var result = await vModel.PostAPI(url);
            if (result != null)
            {
                if (result.MessageCode == "SYS-200")
                {
                    // BindingContext is set only on this success path. After a failure the bound
                    // labels, picker and editor stay empty.
                    this.BindingContext = vModel;
                    GetType();
                    GetCheckStatus();

                    // Sets the banner's visibility directly from Settings.HaveNoApprover, in
                    // addition to its HaveNoApprover binding.
                    if (Settings.HaveNoApprover)
                    {
                        panelError.IsVisible = true;
                    }
                    else
                    {
                        panelError.IsVisible = false;
                    }

                }
                else
                {
                    await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);

                    loading_Visible(false);
                    return;
                }
            }
            else
            {
                await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                    TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                loading_Visible(false);
                return;
            }
        }

        #endregion

        #region == Action ==

        /// <summary>
        /// checkin_state maps the server's CheckStatus: "NONE" becomes "Checkin", "IN" becomes
        /// "Checkout", anything else becomes "None". It is sent as checkStatus on clock-out.
        /// real_time holds the server's entry time text, which SetTime puts back on screen.
        /// entrydate starts at DateTime's default until GetCheckStatus parses it, and it is the
        /// base of every elapsed-time figure. spWords is a scratch array reused by several methods.
        /// </summary>
        string checkin_state = "";
        string fulladytext = "";
        string real_time = "";
        DateTime entrydate;
        string[] spWords = new string[2];
        /// <summary>
        /// The result of base.OnBackButtonPressed is ignored. The page is replaced by posting a new
        /// NavigationPage as the application's main page on the UI thread. Returning true stops the
        /// platform's own back handling. setClockIn and setClockOut also call this method directly
        /// to leave the page after a successful request.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                App.Current.MainPage = new NavigationPage(new MINOZOMainPage());
            });
            return true;
        }

        /// <summary>
        /// Requests the entry types for Settings.UserID and only reports the outcome. The overlay
        /// is hidden on every path, including success, which is how the load chain started in
        /// GetStandardTime clears it.
        /// </summary>
        private async void GetType()
        {
            var url = Constants.API_URL + Constants.API_ENTRYTYPE_V2 + "?companyId="
                + Settings.UserID;
            var result = await vModel.GetAPIType(url);
            if (result != null)
            {
                if (result.MessageCode == "SYS-200")
                {
                    // success
                    loading_Visible(false);
                }
                else
                {
                    await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);

                    loading_Visible(false);
                    return;
                }
            }
            else
            {
                await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                    TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                loading_Visible(false);
                return;
            }
        }

        /// <summary>
        /// Reads the check status, deserialises MessageText as JSON into my_view_check, and parses
        /// CheckDate with ParseExact in en-US culture. ParseExact throws if the text does not match
        /// the format. The method then sets the state, date and time fields and decides which form
        /// parts are visible.
        /// </summary>
        private async void GetCheckStatus()
        {
            var url = Constants.API_URL + Constants.API_CHECKSTATUS + "?compId="
                + Settings.UserID;
            var result = await vModel_ck.PostAPI(url);
            if (result != null)
            {
                if (result.MessageCode == "SYS-200")
                {
                    my_view_check tb = JsonConvert.DeserializeObject<my_view_check>(result.MessageText);
                    entrydate = DateTime.ParseExact(tb.CheckDate, Constants.formatFullDateTimeShort, new CultureInfo("en-US"));

                    if (tb.CheckStatus == "NONE")
                    {
                        checkin_state = "Checkin";
                    }
                    else if (tb.CheckStatus == "IN")
                    {
                        checkin_state = "Checkout";
                    }
                    else
                    {
                        checkin_state = "None";
                    }

                    real_time = tb.EntryTime;
                    dpDate.Date = entrydate;
                    // EntryTime must contain at least one colon, because index 1 is read below.
                    // For example, "08:30" splits into "08" and "30", and TimeSpan.Parse turns it
                    // into 8 h 30 min for the hidden picker.
                    spWords = tb.EntryTime.Split(':');
                    tpTime.Time = TimeSpan.Parse(tb.EntryTime);
                    lbTimeAutoHour.Text = spWords[0];
                    lbTimeAutoMin.Text = spWords[1];

                    Panel_iconSelectedDateType.IsEnabled = false;
                    // Only the day of the month is compared, so a check date of 5 March and a
                    // today of 5 April count as the same day. A differing day shows the server's
                    // DateAuto and FulldayAuto texts with a calendar-minus icon.
                    if (entrydate.Day != DateTime.Today.Day)
                    {
                        lbDateAuto.Text = tb.DateAuto;
                        iconSelectedDateType.Icon = "fa-calendar-minus-o";
                        lbFullName.Text = "(" + tb.FulldayAuto + ")";
                    }
                    else
                    {
                        iconSelectedDateType.Icon = "fa-calendar";
                        // Builds the day number plus the localised "today" text, for example "17 "
                        // followed by that text.
                        lbDateAuto.Text = dpDate.Date.Day + " " + TranslateExtension.LocalizedStringsMessages.MsgDateToday;

                        lbFullName.Text = dpDate.Date.ToString(Constants.formatFullDateType, new CultureInfo("en-US"));

                    }

                    Panel_iconSelectedTimeType.IsEnabled = false;
                    iconSelectedTimeType.Icon = "fa-clock-o";
                    // Overwrites the hour and minute just set from EntryTime with the time elapsed
                    // since entrydate. A check at 08:00 viewed at 10:45 shows "2" and "45". Hours
                    // is only the hour component, so 26 h elapsed shows "2", and there is no zero
                    // padding, so 5 minutes shows "5".
                    lbTimeAutoHour.Text = my_method().Hours.ToString();
                    lbTimeAutoMin.Text = my_method().Minutes.ToString();

                    // Shows the project row and the description editor and hides the send-to row.
                    // Because setClockIn and setClockOut read lbProject_Panel.IsVisible, this
                    // makes them send projectType "0".
                    lbProject_Panel.IsVisible = true;
                    icnSearch.IsVisible = true;

                    lbTimeAutoHour.IsVisible = true;
                    tpTime.IsVisible = false;

                    lbDescribe.IsVisible = true;
                    ediDetail.IsVisible = true;

                    lbSendTo.IsVisible = false;
                    panel_Manager.IsVisible = false;

                    loading_Visible(false);
                }
                else
                {
                    await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);

                    loading_Visible(false);
                    return;
                }
            }
            else
            {
                await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                    TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                loading_Visible(false);
                return;
            }
        }

        /// <summary>
        /// Reads tpTime.Time rather than the event argument. TimeSpan.ToString gives "hh:mm:ss", so
        /// 09:05 becomes "09:05:00" and the labels show "09" and "05".
        /// </summary>
        private void tpTime_TimeSelected(object sender, TimeSpan e)
        {
            string[] sptime_16 = tpTime.Time.ToString().Split(':');
            lbTimeAutoHour.Text = sptime_16[0];
            lbTimeAutoMin.Text = sptime_16[1];
        }

        /// <summary>
        /// Acts only while lbDateAuto is visible and fulladytext is not empty. It splits the text
        /// on spaces and reads words 0, 1, 2, 6 and 7, so the text needs at least eight
        /// space-separated words or the indexing throws.
        /// </summary>
        private void d_Tapped(object sender, EventArgs e)
        {
            if (lbDateAuto.IsVisible == true)
            {
                if (fulladytext != "")
                {
                    spWords = fulladytext.Split(' ');
                    lbDateAuto.Text = spWords[0] + " " + spWords[1] + " " + spWords[2];
                    lbFullName.Text = spWords[6] + " " + spWords[7];
                    iconSelectedDateType.Icon = "fa-calendar-plus-o";
                }
            }

        }

        /// <summary>
        /// Gives the time since entrydate by converting through TotalMinutes and back. For example,
        /// a check at 08:00 and a current time of 10:45 give 2 h 45 min. The result is negative if
        /// entrydate is later than the device clock.
        /// </summary>
        private TimeSpan my_method()
        {
            var str1 = (DateTime.Now - entrydate).TotalMinutes;
            var _Difference = TimeSpan.FromMinutes(str1);

            return _Difference;
        }

        /// <summary>
        /// Offers Auto and SetTime. Cancel, or any other result, changes nothing. Auto shows the
        /// elapsed time and hides the project, description and send-to parts, so the following
        /// clock request sends projectType "1". SetTime puts the server's entry time back into the
        /// picker and labels and shows the project and description. The picker itself stays hidden.
        /// </summary>
        private async void t_Tapped(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet(TranslateExtension.LocalizedStrings.Calendar_DateMenuLabel, "Cancel", null, TranslateExtension.LocalizedStrings.BtnAuto, TranslateExtension.LocalizedStrings.BtnSetTime);

            if (action == TranslateExtension.LocalizedStrings.BtnAuto)
            {
                iconSelectedTimeType.Icon = "fa-clock-o";
                TimeSpan _Difference = my_method();

                lbTimeAutoHour.Text = _Difference.Hours.ToString();
                lbTimeAutoMin.Text = _Difference.Minutes.ToString();
                lbTimeAutoHour.IsVisible = true;
                tpTime.IsVisible = false;
                lbProject_Panel.IsVisible = false;
                lbProject.IsVisible = false;
                lbDescribe.IsVisible = false;
                ediDetail.IsVisible = false;

                lbSendTo.IsVisible = false;
                panel_Manager.IsVisible = false;
            }
            else if (action == TranslateExtension.LocalizedStrings.BtnSetTime)
            {
                iconSelectedTimeType.Icon = "fa-pencil";

                // real_time stays "" until GetCheckStatus succeeds. In that case TimeSpan.Parse
                // throws, and spWords has only one element.
                spWords = real_time.Split(':');
                tpTime.Time = TimeSpan.Parse(real_time);
                lbTimeAutoHour.Text = spWords[0];
                lbTimeAutoMin.Text = spWords[1];

                lbProject_Panel.IsVisible = true;
                icnSearch.IsVisible = true;

                lbTimeAutoHour.IsVisible = true;
                tpTime.IsVisible = false;

                lbDescribe.IsVisible = true;
                ediDetail.IsVisible = true;

                lbProject_Panel.IsVisible = true;
                lbProject.IsVisible = true;

                panel_Manager.IsVisible = false;
            }
        }

        #endregion

        #region == Button Event ==

        /// <summary>
        /// Runs three checks in order and stops at the first failure: an entry type must be
        /// selected, the description must not be null or empty, and it must be at most 250
        /// characters. A description of only spaces passes. The alert texts come from application
        /// resources, whose indexer throws for a missing key. setClockIn is started but not
        /// awaited.
        /// </summary>
        private async void btnClockIn_Process()
        {
            if (pEntryTypes.SelectedIndex == -1)
            {
                await Application.Current.MainPage.DisplayAlert(
                     Application.Current.Resources["lbTypeTimeEntryPage"].ToString(),
                    Application.Current.Resources["msgTypeTimeEntryRequired"].ToString(),
                    TranslateExtension.LocalizedStrings.BtnOk);
                return;
            }

            if (ediDetail.Text == null || ediDetail.Text == "")
            {
                await Application.Current.MainPage.DisplayAlert(
                     Application.Current.Resources["lbDescribeTimeEntryPage"].ToString(),
                    Application.Current.Resources["msgDescribeTimeEntryRequired"].ToString(),
                    TranslateExtension.LocalizedStrings.BtnOk);
                return;
            }
            else
            {
                if ((ediDetail.Text).Length > 250)
                {
                    await Application.Current.MainPage.DisplayAlert(
                     Application.Current.Resources["lbDescribeTimeEntryPage"].ToString(),
                    Application.Current.Resources["msgDescribeTimeEntryOver"].ToString(),
                    TranslateExtension.LocalizedStrings.BtnOk);
                    return;
                }
            }
            setClockIn();

        }

        /// <summary>
        /// Only an OK in the confirmation dialog leads on to validation and the request. Cancel
        /// does nothing.
        /// </summary>
        async void btnClockIn_Clicked(System.Object sender, System.EventArgs e)
        {
            bool ok = await DisplayAlert(null,
                TranslateExtension.LocalizedStringsMessages.MessageConfrimTimeEntryIn,
                TranslateExtension.LocalizedStrings.BtnOk,
                TranslateExtension.LocalizedStrings.BtnCancel);
            if (ok == true)
            {
                btnClockIn_Process();
            }
        }

        async void btnClockOut_Clicked(System.Object sender, System.EventArgs e)
        {
            bool ok = await DisplayAlert(null,
                TranslateExtension.LocalizedStringsMessages.MessageConfrimTimeEntryOut,
                TranslateExtension.LocalizedStrings.BtnOk,
                TranslateExtension.LocalizedStrings.BtnCancel);
            if (ok == true)
            {
                btnClockOut_Process();
            }
        }

        /// <summary>
        /// Uses the same checks as clock-in, but tests SelectedItem for null rather than
        /// SelectedIndex for -1. The two agree as long as the entry-type list holds no null items.
        /// </summary>
        private async void btnClockOut_Process()
        {
            if (pEntryTypes.SelectedItem == null)
            {
                await Application.Current.MainPage.DisplayAlert(
                     Application.Current.Resources["lbTypeTimeEntryPage"].ToString(),
                    Application.Current.Resources["msgTypeTimeEntryRequired"].ToString(),
                    TranslateExtension.LocalizedStrings.BtnOk);
                return;
            }

            if (ediDetail.Text == null || ediDetail.Text == "")
            {
                await Application.Current.MainPage.DisplayAlert(
                     Application.Current.Resources["lbDescribeTimeEntryPage"].ToString(),
                    Application.Current.Resources["msgDescribeTimeEntryRequired"].ToString(),
                    TranslateExtension.LocalizedStrings.BtnOk);
                return;
            }
            else
            {
                if ((ediDetail.Text).Length > 250)
                {
                    await Application.Current.MainPage.DisplayAlert(
                     Application.Current.Resources["lbDescribeTimeEntryPage"].ToString(),
                    Application.Current.Resources["msgDescribeTimeEntryOver"].ToString(),
                    TranslateExtension.LocalizedStrings.BtnOk);
                    return;
                }
            }
            setClockOut();

        }

        #endregion

        #region == Function ==
        /// <summary>
        /// Returns the text of the first Entry in the project row, which is the one bound to
        /// SelectedProject.projectName. It returns null if there is no such Entry or its text is
        /// null.
        /// </summary>
        private string SelectedProjectName()
        {
            var entry = lbProject_Panel.Children.OfType<Entry>().FirstOrDefault();
            return entry?.Text;
        }

        /// <summary>
        /// The dates are formatted with en-US culture, so month names and separators do not change
        /// with the device culture. checkDate is the device's current time, while entryDate comes
        /// from the date picker. The "hh\:mm" TimeSpan format gives two-digit hours and minutes, so
        /// 8 h 5 min becomes "08:05".
        /// </summary>
        private async void setClockIn()
        {
            var check_date_sp = dpDate.Date.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US"));
            var date_sp = DateTime.Now.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US"));
            var time_sp = tpTime.Time.ToString(@"hh\:mm", new CultureInfo("en-US"));
            var edi_data = ediDetail.Text;

            try
            {
                // This check comes before the overlay is shown, so returning here leaves the
                // screen usable.
                if (Settings.HaveNoApprover == true)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        TranslateExtension.LocalizedStringsMessages.MsgText,
                       TranslateExtension.LocalizedStringsMessages.MsgWorifyServerNoApget,
                       TranslateExtension.LocalizedStrings.BtnOk);
                    return;
                }

                loading_Visible(true);

                var project_type = "";
                // Project type "0" means the project row is visible (status load or SetTime). "1"
                // means it was hidden (Auto).
                if (lbProject_Panel.IsVisible == true)
                {
                    project_type = "0";
                }
                else
                {
                    project_type = "1";
                }

                // When no project is selected, the server receives "-1".
                string project = "";
                string projectName = SelectedProjectName();
                if (projectName == null || projectName == "")
                {
                    project = "-1";
                }
                else
                {
                    project = projectName;
                }

                // The reason and project are URL encoded before they are added to the query
                // string. entryType is the picker position, not an id from the item.
                var url = Constants.API_URL + Constants.API_TIMEENTRY_PROCESS + "?compId="
                    + Settings.UserID + "&employeeIdCard=" + Settings.UserCardID + "&entryDate=" +
                    check_date_sp + "&entryTime=" + time_sp + "&positionId=" +
                    Settings.PositionID + "&entryReason=" + Uri.EscapeDataString(edi_data) + "&key=IN" + "&checkDate=" + date_sp + "&checkStatus=N" + "&entryType=" + pEntryTypes.SelectedIndex + "&projectDetail=" + Uri.EscapeDataString(project) + "&projectType=" + project_type;

                // The response is checked in two steps: null means the request failed, and any
                // MessageCode other than SYS-200 means the server rejected it.
                var result = await vModel.SetProcess(url);
                if (result != null)
                {
                    if (result.MessageCode == "SYS-200")
                    {
                        // These colour and enable changes apply to the current buttons. The
                        // rebuild below replaces those buttons with new ones.
                        btnClockIn.BackgroundColor = Color.Orange;
                        btnClockIn.IsEnabled = false;
                        btnClockOut.IsEnabled = true;

                        if (Device.RuntimePlatform == Device.Android)
                        {
                            btnClockOut.BackgroundColor = Color.FromHex("#F1494C");
                        }
                        else
                        {
                            btnClockOut.BackgroundColor = Color.Red;
                        }

                        await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                            result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);

                        // Deletes every stored TimeEntry, then reads the table again and deletes
                        // whatever is left, so it is empty before the single new record is added.
                        // The ID goes through int.Parse of its text, which throws for a
                        // non-integer value.
                        var DB = new DataAccess();
                        var TimeEntryData = DB.GetAllItems<TimeEntry>();

                        if (TimeEntryData == null)
                        {
                        }
                        else
                        {
                            foreach (var data in TimeEntryData)
                            {
                                int item_id = int.Parse(data.ID.ToString());

                                DB.DeleteTimeEntry(item_id);
                            }
                        }

                        // Set Time Entry Data
                        var all_items = DB.GetAllItems<TimeEntry>();

                        if (all_items != null)
                        {
                            foreach (var item in all_items)
                            {
                                int item_id = int.Parse(item.ID.ToString());
                                DB.DeleteTimeEntry(item_id);
                            }
                        }

                        // The stored record uses the current device time for the check date, entry
                        // date and entry time rather than the picker values, and sets the reason
                        // to "0".
                        TimeEntry TimeEntry = new TimeEntry
                        {
                            CheckDate = DateTime.Now.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US")),
                            CheckStatus = "IN",
                            EntryDate = DateTime.Now.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US")),
                            EntryReason = "0",
                            EntryTime = DateTime.Now.ToString(Constants.formatTimeType, new CultureInfo("en-US"))
                        };

                        var db = new DataAccess();
                        db.AddTimeEntry(TimeEntry);

                        // Rebuilds the whole layout, replacing every control field and the page
                        // Content, and then restarts the load chain. The Scrolled handler is
                        // subscribed only in the constructor, so the new ScrollView does not get
                        // it. The following IsEnabled call acts on the new button, and
                        // OnBackButtonPressed then replaces the main page.
                        InitializeComponent();
                        LoadData();

                        loading_Visible(false);
                        btnClockOut.IsEnabled = true;
                        OnBackButtonPressed();
                    }
                    else
                    {
                        // When the server rejects the request, clock-in is enabled again and the
                        // description is cleared after the alert, so the user has to type it
                        // again.
                        btnClockIn.IsEnabled = true;

                        await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                            result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);
                        ediDetail.Text = "";

                        loading_Visible(false);
                        return;
                    }
                }
                else
                {
                    btnClockIn.IsEnabled = true;

                    await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                    loading_Visible(false);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown in the try block, such as a failed int.Parse or a request
                // error, ends here with the generic failure alert.
                btnClockIn.IsEnabled = true;

                await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                         TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                loading_Visible(false);
                return;
            }
        }

        /// <summary>
        /// Mirrors setClockIn, with these differences: there is no HaveNoApprover check, entryDate
        /// uses formatDateType, key is "OUT", and checkStatus carries checkin_state. On success it
        /// also starts the time-round request.
        /// </summary>
        private async void setClockOut()
        {
            var check_date_sp = dpDate.Date.ToString(Constants.formatDateType, new CultureInfo("en-US"));
            var date_ori_sp = DateTime.Now.ToString(Constants.formatTimeType, new CultureInfo("en-US"));
            var date_sp = DateTime.Now.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US"));
            var time_sp = tpTime.Time.ToString(@"hh\:mm", new CultureInfo("en-US"));
            var edi_data = ediDetail.Text;
            try
            {
                loading_Visible(true);

                var project_type = "";
                if (lbProject_Panel.IsVisible == true)
                {
                    project_type = "0";
                }
                else
                {
                    project_type = "1";
                }

                string project = "";
                string projectName = SelectedProjectName();
                if (projectName == null || projectName == "")
                {
                    project = "-1";
                }
                else
                {
                    project = projectName;
                }

                // The checkStatus parameter is the value derived in GetCheckStatus: "Checkin",
                // "Checkout" or "None". The reason and project are URL encoded.
                var url = Constants.API_URL + Constants.API_TIMEENTRY_PROCESS + "?compId="
                    + Settings.UserID + "&employeeIdCard=" + Settings.UserCardID + "&entryDate=" +
                    check_date_sp + "&entryTime=" + time_sp + "&positionId=" +
                    Settings.PositionID + "&entryReason=" + Uri.EscapeDataString(edi_data) + "&key=OUT" + "&checkDate=" + date_sp + "&checkStatus=" + checkin_state + "&entryType=" + pEntryTypes.SelectedIndex + "&projectDetail=" + Uri.EscapeDataString(project) + "&projectType=" + project_type;

                var result = await vModel.SetProcess(url);

                if (result != null)
                {
                    if (result.MessageCode == "SYS-200")
                    {
                        // Started without await, so it runs alongside the rest of this method. It
                        // reads dpDate before its first await but reads tpTime and the buttons
                        // after it, and by then the rebuild below may have replaced those
                        // controls. Its alerts can also appear between this method's alerts.
                        GetTimeRound();


                        btnClockOut.BackgroundColor = Color.Orange;
                        btnClockOut.IsEnabled = false;
                        btnClockIn.IsEnabled = true;

                        if (Device.RuntimePlatform == Device.Android)
                        {
                            btnClockIn.BackgroundColor = Color.FromHex("#55C3B2");
                        }
                        else
                        {
                            btnClockIn.BackgroundColor = Color.Green;
                        }

                        await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                            result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);

                        // Set Time Entry Data
                        var DB = new DataAccess();
                        var TimeEntryData = DB.GetAllItems<TimeEntry>();

                        if (TimeEntryData == null)
                        {
                        }
                        else
                        {
                            foreach (var data in TimeEntryData)
                            {
                                int item_id = int.Parse(data.ID.ToString());

                                DB.DeleteTimeEntry(item_id);
                            }
                        }

                        // The elapsed time since entrydate becomes the stored hour and minute, for
                        // example 8 h 15 min gives "8" and "15". The entry date, unlike on
                        // clock-in, comes from the date picker.
                        var myde = my_method();
                        TimeEntry TimeEntry = new TimeEntry
                        {
                            CheckDate = DateTime.Now.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US")),
                            CheckStatus = "OUT",
                            EntryDate = dpDate.Date.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US")),
                            EntryReason = "0",
                            ShowHour = myde.Hours.ToString(),
                            ShowMin = myde.Minutes.ToString(),
                            EntryTime = DateTime.Now.ToString(Constants.formatTimeType, new CultureInfo("en-US"))
                        };

                        var db = new DataAccess();
                        db.AddTimeEntry(TimeEntry);

                        // Same rebuild, reload and page replacement as after clock-in.
                        InitializeComponent();
                        LoadData();

                        loading_Visible(false);
                        btnClockIn.IsEnabled = true;
                        OnBackButtonPressed();
                    }
                    else
                    {
                        btnClockOut.IsEnabled = true;

                        await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                            result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);
                        ediDetail.Text = "";

                        loading_Visible(false);
                        return;
                    }
                }
                else
                {
                    btnClockOut.IsEnabled = true;

                    await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                    loading_Visible(false);
                    return;
                }
            }
            catch (Exception ex)
            {
                btnClockOut.IsEnabled = true;

                await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                         TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                loading_Visible(false);
                return;
            }
        }

        /// <summary>
        /// Posts the entry date and deserialises the returned list. For each item it combines the
        /// elapsed time with the picker time into overtime text fields, then serialises the updated
        /// object and asks whether to open a request page. The inputs do not depend on the item, so
        /// every item receives the same OTHour, OTMin, OTDay and OTHourRound. Each exit path
        /// re-enables both buttons, except a No answer, which only hides the overlay.
        /// </summary>
        private async void GetTimeRound()
        {
            try
            {
                loading_Visible(true);

                var check_date_sp = dpDate.Date.ToString(Constants.formatFullDateTimeShort, new CultureInfo("en-US"));

                var url = Constants.API_URL + Constants.API_GET_TIMEROUND + "?compId="
                    + Settings.UserID + "&employeeIdCard=" + Settings.UserCardID + "&entryDate=" + check_date_sp;
                var result = await vModel.PostAPI(url);

                if (result != null)
                {
                    if (result.MessageCode == "SYS-200")
                    {
                        my_viewlist_timeround my_get = JsonConvert.DeserializeObject<my_viewlist_timeround>(result.MessageText);

                        Console.WriteLine("Hi my friends!");
                        var db = new DataAccess();

                        if (my_get == null)
                        {
                        }
                        else
                        {
                            // A null List throws here, and the catch below shows its fixed text
                            // alert.
                            foreach (var data in my_get.List)
                            {
                                var myde2 = my_method();
                                var myentrytime = tpTime.Time.ToString(@"hh\:mm", new CultureInfo("en-US"));
                                var divide_str = myentrytime.Split(':');

                                // The inputs are whole numbers, so multiplying by 4 gives an
                                // integer that Math.Round leaves unchanged, and dividing by 4
                                // returns the plain sum. For example, elapsed 2 h 30 min with
                                // picker 08:15 gives new_hour 10 and new_min 45. The minute sum
                                // can exceed 59, for example 50 + 20 = 70.
                                decimal new_hour = (decimal)Math.Round((myde2.Hours + decimal.Parse(divide_str[0])) * 4m, 1) / 4m;
                                decimal new_min = (decimal)Math.Round((myde2.Minutes + decimal.Parse(divide_str[1])) * 4m, 1) / 4m;
                                string splite_min_newhour = new_hour.ToString();

                                // The elapsed and picker minutes are added and then divided by
                                // 60. With 30 and 15 this gives 0.75,
                                // which splits into "0" and "75". Index 0 is the whole-number
                                // part. The split on '.' assumes the current culture prints a dot
                                // as the decimal separator.
                                string[] splite_min_item = ((myde2.Minutes + decimal.Parse(divide_str[1])) / 60).ToString().Split('.');
                                // The hours plus the whole hours from the minutes are divided by
                                // 24 to get days. With 2 + 8 + 0 = 10, this gives 10 / 24 =
                                // 0.41666..., kept as a string so the fraction can be split off below.
                                string day_temp_hour = decimal.Divide((myde2.Hours + decimal.Parse(divide_str[0]) + decimal.Parse(splite_min_item[0])), 24m).ToString();

                                // If the day quotient is a whole number, such as 24 / 24 = "1", it
                                // has no fractional part and the leftover hours become "0".
                                // Otherwise the fraction is multiplied back by 24. For example,
                                // "0.41666…" becomes 10.0000… and then "10.0".
                                if (day_temp_hour != "0")
                                {
                                    string[] res_final = day_temp_hour.Split('.');

                                    if (res_final.Length == 1)
                                    {
                                        splite_min_newhour = "0";
                                    }
                                    else
                                    {
                                        string temp_splite_min_newhour = "0." + res_final[1];
                                        splite_min_newhour = (Decimal.Parse(temp_splite_min_newhour) * 24).ToString("0.0");
                                    }
                                }
                                else
                                {
                                    day_temp_hour = "0";
                                }

                                // The hours and minutes are joined as text with a dot, not turned
                                // into decimal hours. 10 and 45 give "10.45".
                                data.OTHour = new_hour.ToString() + "." + new_min.ToString();
                                // This counts the rounded hours and minutes as whole minutes, so
                                // 10 h 45 min gives 645.
                                data.OTMin = (60m * new_hour + new_min).ToString();

                                // Whole days and leftover hours are joined as text. With the
                                // figures above this gives "0.10.0".
                                data.OTDay = day_temp_hour.Split('.')[0] + "." + splite_min_newhour;
                                // This adds the minutes to the hours as a fraction of an hour
                                // and drops the fraction. With the figures above, 10 + 45 / 60 =
                                // 10.75, which truncates to 10.
                                data.OTHourRound = decimal.Truncate(new_hour + new_min / 60m).ToString();

                                // Builds the display line from a leading marker, the item's
                                // OTStart and OTEnd, OTHour, and the localised day and hour
                                // figures.
                                data.ReasonWork = "‚óè" + "  " + data.OTStart + "  -  " + data.OTEnd + "  :  " + data.OTHour + " " +
                                " (" + TranslateExtension.LocalizedStrings.LeaveDay + " " + data.OTDay + ")  " +
                                     " (" + TranslateExtension.LocalizedStrings.LeaveHour + " " + data.OTHourRound + ")";

                            }

                            // The serialisation comes after the loop, so the request page receives
                            // the computed fields.
                            var my_data = JsonConvert.SerializeObject(my_get);

                            TimeRound TimeRound = new TimeRound
                            {
                                Content = my_data
                            };

                            bool result_Continue = await Application.Current.MainPage.DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                                TranslateExtension.LocalizedStringsMessages.MsgDisTimeRound, TranslateExtension.LocalizedStrings.Yes, TranslateExtension.LocalizedStrings.No);

                            // Yes pushes the request page onto the current main page's navigation
                            // and then falls through to re-enable the buttons. No hides the
                            // overlay and returns without touching the buttons.
                            if (result_Continue == true)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new AddRequestView { requestData = TimeRound });
                            }
                            else
                            {
                                loading_Visible(false);
                                return;
                            }
                        }

                        btnClockOut.IsEnabled = true;
                        btnClockIn.IsEnabled = true;

                        loading_Visible(false);

                    }
                    else
                    {
                        await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                            result.MessageText, TranslateExtension.LocalizedStrings.BtnOk);

                        loading_Visible(false);

                        btnClockOut.IsEnabled = true;
                        btnClockIn.IsEnabled = true;
                        return;
                    }
                }
                else
                {
                    await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        TranslateExtension.LocalizedStringsMessages.MsgFail, TranslateExtension.LocalizedStrings.BtnOk);

                    btnClockOut.IsEnabled = true;
                    btnClockIn.IsEnabled = true;
                    loading_Visible(false);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Every exception in the time-round work ends with this fixed English text rather
                // than a localised message.
                await DisplayAlert(TranslateExtension.LocalizedStringsMessages.MsgText,
                        "Time round Failed", TranslateExtension.LocalizedStrings.BtnOk);

                btnClockOut.IsEnabled = true;
                btnClockIn.IsEnabled = true;

                Console.WriteLine("Bear");
                loading_Visible(false);
                return;
            }
        }

        /// <summary>
        /// The toolbar refresh reruns only the load chain. The layout is not rebuilt, and nothing
        /// is awaited.
        /// </summary>
        private async void Refresh_Click()
        {
            GetStandardTime();
        }
        #endregion

    }
}
