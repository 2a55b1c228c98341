/*
 * Builds the approval list page in code and leaves its state and commands to the view model
 * through bindings. One AbsoluteLayout stacks full-size layers: the request list at the bottom,
 * then the colour legend, the filter panel and a dimming loading overlay, each shown or hidden by
 * a bound flag. Tapping a request opens its detail page. The search button and employee selection
 * pass through to the view model held in _vm.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;

using MobileTAv4.Resources.Language;
namespace MobileTAv4.Views
{
    public partial class ApprovalPage : ContentPage, IMemoryCleaner
    {
        AbsoluteLayout absLayout;
        StackLayout hint_layout;
        Frame hint_Panel;
        Label txtRequest;
        Label txtApprove;
        Label txtReject;
        Label txtCancel;
        StackLayout Filter_layout;
        Frame filter_Panel;
        Label lbSearchWithDate;
        Label lbFromDate;
        StackLayout lbGetStartDate_Panel;
        Label lbGetStartDate;
        DatePicker startDate;
        Label lbToDate;
        StackLayout lbGetEndDate_Panel;
        Label lbGetEndDate;
        DatePicker endDate;
        Label lbRequest;
        Label lbEmployee;
        StackLayout TapEmployee_panel;
        IconImage icnEmployee;
        StackLayout txtEmployee;
        Button btnSearch;
        StackLayout screen;
        ListView ApprovalView;
        ContentView loading_layout;
        ActivityIndicator loading;
        ApprovalViewModel _vm;

        /// <summary>
        /// Bound paths such as ShowFilterPanel or listApproval resolve by name against the page's
        /// BindingContext, so renaming a view-model property breaks the matching binding here
        /// without any error.
        /// </summary>
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)Application.Current.Resources["MemoryFooterTemplate"];
            Title = Translate("menuApproval");

            var filterItem = new ToolbarItem { Priority = 0 };
            filterItem.SetBinding(MenuItem.IconProperty, "filterIcon");
            filterItem.SetBinding(MenuItem.CommandProperty, "Filter_Click");
            ToolbarItems.Add(filterItem);

            var hintItem = new ToolbarItem { Icon = "info.png", Priority = 0 };
            hintItem.SetBinding(MenuItem.CommandProperty, "ShowHint_Click");
            ToolbarItems.Add(hintItem);

            absLayout = new AbsoluteLayout();

            // Legend of request states
            hint_layout = new StackLayout { HorizontalOptions = LayoutOptions.End };
            AbsoluteLayout.SetLayoutFlags(hint_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(hint_layout, new Rectangle(0, 0, 1, 1));
            hint_layout.SetBinding(VisualElement.IsVisibleProperty, "ShowHintPanel");

            hint_Panel = new Frame { BackgroundColor = Color.White, Padding = new Thickness(20) };
            AbsoluteLayout.SetLayoutFlags(hint_Panel, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(hint_Panel, new Rectangle(0, 0, 1, 1));

            var hintGrid = new Grid();
            hintGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            hintGrid.RowDefinitions.Add(new RowDefinition { Height = 30 });
            hintGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
            hintGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
            hintGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            hintGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
            hintGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            txtRequest = CreateLegendLabel("Requested");
            txtApprove = CreateLegendLabel("Approved");
            txtReject = CreateLegendLabel("Rejected");
            txtCancel = CreateLegendLabel("Cancelled");

            hintGrid.Children.Add(CreateLegendColor(Color.FromHex("#0078D3")), 0, 0);
            hintGrid.Children.Add(txtRequest, 1, 0);
            hintGrid.Children.Add(CreateLegendColor(Color.FromHex("#00A000")), 2, 0);
            hintGrid.Children.Add(txtApprove, 3, 0);
            hintGrid.Children.Add(CreateLegendColor(Color.FromHex("#A00000")), 0, 1);
            hintGrid.Children.Add(txtReject, 1, 1);
            hintGrid.Children.Add(CreateLegendColor(Color.Gray), 2, 1);
            hintGrid.Children.Add(txtCancel, 3, 1);

            hint_Panel.Content = hintGrid;
            hint_layout.Children.Add(hint_Panel);
            absLayout.Children.Add(hint_layout);

            // Filter panel
            Filter_layout = new StackLayout { HorizontalOptions = LayoutOptions.End };
            AbsoluteLayout.SetLayoutFlags(Filter_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(Filter_layout, new Rectangle(0, 0, 1, 1));
            Filter_layout.SetBinding(VisualElement.IsVisibleProperty, "ShowFilterPanel");

            filter_Panel = new Frame { BackgroundColor = Color.White, Padding = new Thickness(20) };
            AbsoluteLayout.SetLayoutFlags(filter_Panel, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter_Panel, new Rectangle(0, 0, 1, 1));

            var filterGrid = new Grid { RowSpacing = 0 };
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filterGrid.RowDefinitions.Add(new RowDefinition { Height = 1 });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });

            lbSearchWithDate = CreateFilterLabel("lbSearchWithDate");
            filterGrid.Children.Add(lbSearchWithDate, 0, 3, 0, 1);

            var searchWithDateSwitch = new Switch { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            searchWithDateSwitch.SetBinding(Switch.IsToggledProperty, "SearchWithDate");
            filterGrid.Children.Add(searchWithDateSwitch, 1, 3, 0, 1);

            lbFromDate = CreateFilterLabel("lbFromDate");
            lbFromDate.HeightRequest = 40;
            lbFromDate.SetBinding(VisualElement.IsVisibleProperty, "SearchWithDate");
            filterGrid.Children.Add(lbFromDate, 0, 1);

            lbGetStartDate_Panel = new StackLayout { Spacing = 0 };
            lbGetStartDate_Panel.SetBinding(VisualElement.IsVisibleProperty, "SearchWithDate");
            lbGetStartDate = new Label { VerticalTextAlignment = TextAlignment.End, HeightRequest = 28 };
            lbGetStartDate.SetBinding(Label.TextProperty, "GetStartDate");
            lbGetStartDate_Panel.Children.Add(lbGetStartDate);
            var tapStartDate = new TapGestureRecognizer();
            tapStartDate.Tapped += Label_Tapped_2;
            lbGetStartDate.GestureRecognizers.Add(tapStartDate);
            lbGetStartDate_Panel.Children.Add(new StackLayout { Style = (Style)Application.Current.Resources["gridLine"] });
            startDate = new DatePicker { HeightRequest = 40, WidthRequest = 150, IsVisible = false };
            startDate.SetBinding(DatePicker.DateProperty, "StartDate", BindingMode.TwoWay);
            lbGetStartDate_Panel.Children.Add(startDate);
            filterGrid.Children.Add(lbGetStartDate_Panel, 1, 3, 1, 2);

            lbToDate = CreateFilterLabel("lbToDate");
            lbToDate.HeightRequest = 40;
            lbToDate.SetBinding(VisualElement.IsVisibleProperty, "SearchWithDate");
            filterGrid.Children.Add(lbToDate, 0, 2);

            lbGetEndDate_Panel = new StackLayout { Spacing = 0 };
            lbGetEndDate_Panel.SetBinding(VisualElement.IsVisibleProperty, "SearchWithDate");
            lbGetEndDate = new Label { VerticalTextAlignment = TextAlignment.End, HeightRequest = 28 };
            lbGetEndDate.SetBinding(Label.TextProperty, "GetEndDate");
            lbGetEndDate_Panel.Children.Add(lbGetEndDate);
            var tapEndDate = new TapGestureRecognizer();
            tapEndDate.Tapped += Label_Tapped_3;
            lbGetEndDate.GestureRecognizers.Add(tapEndDate);
            lbGetEndDate_Panel.Children.Add(new StackLayout { Style = (Style)Application.Current.Resources["gridLine"] });
            endDate = new DatePicker { HeightRequest = 40, WidthRequest = 150, IsVisible = false };
            endDate.SetBinding(DatePicker.DateProperty, "EndDate", BindingMode.TwoWay);
            endDate.SetBinding(DatePicker.MinimumDateProperty, "StartDate");
            lbGetEndDate_Panel.Children.Add(endDate);
            filterGrid.Children.Add(lbGetEndDate_Panel, 1, 3, 2, 3);

            lbRequest = CreateFilterLabel("lbRequest");
            filterGrid.Children.Add(lbRequest, 0, 3);

            var newRequestSwitch = new Switch { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
            newRequestSwitch.SetBinding(Switch.IsToggledProperty, "NewRequest");
            filterGrid.Children.Add(newRequestSwitch, 1, 3, 3, 4);

            lbEmployee = CreateFilterLabel("lbEmployee");
            filterGrid.Children.Add(lbEmployee, 0, 2, 4, 5);

            TapEmployee_panel = new StackLayout { WidthRequest = 40 };
            icnEmployee = new IconImage { IconSize = 30, HorizontalOptions = LayoutOptions.End, IconColor = Color.Gray };
            icnEmployee.SetBinding(IconImage.IconProperty, "IconSearch");
            TapEmployee_panel.Children.Add(icnEmployee);
            filterGrid.Children.Add(TapEmployee_panel, 2, 5);
            var tapEmployee = new TapGestureRecognizer();
            tapEmployee.Tapped += Label_Tapped_4;
            TapEmployee_panel.GestureRecognizers.Add(tapEmployee);

            txtEmployee = new StackLayout { HeightRequest = 40 };
            var employeeEntry = new Entry
            {
                HeightRequest = 40,
                FontSize = 14,
                IsEnabled = false,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            employeeEntry.SetBinding(Entry.TextProperty, "EmployeeFilter", BindingMode.TwoWay);
            txtEmployee.Children.Add(employeeEntry);
            filterGrid.Children.Add(txtEmployee, 0, 2, 5, 6);

            btnSearch = new Button
            {
                Margin = new Thickness(0, 10, 0, 0),
                WidthRequest = 200,
                Text = Translate("btnSearchApprovalPage"),
                TextColor = Color.White,
                Style = (Style)Application.Current.Resources["btnBlue"]
            };
            btnSearch.Clicked += btnSearch_Clicked;
            filterGrid.Children.Add(btnSearch, 0, 3, 6, 7);

            filter_Panel.Content = filterGrid;
            Filter_layout.Children.Add(filter_Panel);
            absLayout.Children.Add(Filter_layout);

            // Request list
            screen = new StackLayout { Orientation = StackOrientation.Vertical };
            AbsoluteLayout.SetLayoutFlags(screen, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(screen, new Rectangle(0, 0, 1, 1));

            ApprovalView = new ListView
            {
                WidthRequest = 0.5,
                HeightRequest = 0.5,
                SeparatorVisibility = SeparatorVisibility.None,
                IsPullToRefreshEnabled = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = 76
            };
            ApprovalView.ItemTapped += ApprovalView_ItemTapped;
            ApprovalView.ItemAppearing += ApprovalView_ItemAppearing;
            ApprovalView.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            ApprovalView.SetBinding(ListView.RefreshCommandProperty, "RefreshList");
            ApprovalView.SetBinding(ListView.ItemsSourceProperty, "listApproval");
            screen.Children.Add(ApprovalView);
            absLayout.Children.Insert(0, screen);

            // Loading overlay
            loading_layout = new ContentView { BackgroundColor = Color.Black, Opacity = 0.5 };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsOnInitial");
            absLayout.Children.Add(loading_layout);

            loading = new ActivityIndicator { Color = Color.Gray };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            AbsoluteLayout.SetLayoutFlags(loading, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(loading, new Rectangle(0.5, 0.5, 40, 40));
            absLayout.Children.Add(loading);

            Content = absLayout;
        }

        private static string Translate(string key)
        {
            // Resolves a resource key outside XAML by calling the extension's ProvideValue
            // directly with no service provider; the cast yields null if the result is not a
            // string.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null) as string;
        }

        private static StackLayout CreateLegendColor(Color color)
        {
            return new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = color
            };
        }

        private static Label CreateLegendLabel(string text)
        {
            return new Label
            {
                TextColor = Color.Black,
                Text = text,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        private static Label CreateFilterLabel(string key)
        {
            return new Label
            {
                Text = Translate(key),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// Opens the tapped request's detail, where it can be approved or rejected.
        /// </summary>
        private async void ApprovalView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every list item is a TeamApprovalForShow, whose en entry supplies
            // the ids the detail page needs.
            var item = (ApprovalViewModel.TeamApprovalForShow)e.Item;
            await Navigation.PushAsync(new HistoryRequestDetailPage(item.en.LogDetailId, item.en.TypeLowercase, false, item.en.flowId, item.en.flowType));
        }

        private void btnSearch_Clicked(object sender, EventArgs e)
        {
            _vm.btnSearch_ClickedEvent();
        }

        private void OnEmpSelected(object sender, MembersWithPictureViewDTO member)
        {
            // Only the id and name fields are copied into a new TeamMemberData; the member's
            // picture data is not kept.
            _vm.selectedEmp = new TeamMemberData { employeeId = member.employeeId, firstName = member.firstName, lastName = member.lastName };
        }
    }


}
