/*
 * Builds in code a Xamarin.Forms page that lists asset requisitions and can swap to a filter
 * panel, with every control bound to AssetRequisitionListPageViewModel. The list and the filter
 * panel bind visibility to IsFilter, the list through an inverting converter, so only one of them
 * shows at a time. A loading overlay covers both while IsLoading is true.
 */
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetRequisitionListPage : ContentPage
    {
        AssetRequisitionListPageViewModel _vm;
        AssetRequisitionListPage contentPage;
        AbsoluteLayout absLayout;
        ContentView loading_layout;
        Grid filter;
        ContentView documentDateFilter;
        ContentView documentDateToFilter;

        /// <summary>
        /// readOnly: the user sees only their own requisitions and cannot add one.
        /// </summary>
        public AssetRequisitionListPage(bool readOnly = false)
        {
            // Must run first, because it assigns absLayout, filter and loading_layout, which the
            // RaiseChild calls below use.
            InitializeComponent();
            _vm = new AssetRequisitionListPageViewModel(readOnly);
            _vm.OnPushPage += (sender, page) => Navigation.PushAsync(page);
            // The filter goes above the list and the loading overlay above both.
            absLayout.RaiseChild(filter);
            // The loading overlay is added to the layout first, so without raising it would sit
            // beneath the list and filter.
            absLayout.RaiseChild(loading_layout);
            BindingContext = _vm;
        }

        /// <summary>
        /// Bindings created here resolve only once BindingContext is set at the end of the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            var mainAbsolute = new AbsoluteLayout();
            var loadingView = new ContentView();
            var filterGrid = new Grid();
            var documentDateView = new ContentView();
            var documentDateToView = new ContentView();

            contentPage = this;
            absLayout = mainAbsolute;
            loading_layout = loadingView;
            filter = filterGrid;
            documentDateFilter = documentDateView;
            documentDateToFilter = documentDateToView;

            SetBinding(Page.TitleProperty, new Binding("PageTitle"));

            var filterToolbarItem = new IconToolbarItem();
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("FilterToggleCommand"));
            filterToolbarItem.Priority = 0;
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterToolbarItem);

            var addToolbarItem = new IconToolbarItem();
            addToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
            addToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("AddAssetRequisitionCommand"));
            addToolbarItem.Priority = 0;
            addToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            addToolbarItem.SetBinding(IconToolbarItem.IsVisibleProperty,
                new Binding("ReadOnly", converter: (IValueConverter)FindStaticResource("boolInvert")));
            ToolbarItems.Add(addToolbarItem);

            // Loading overlay
            AbsoluteLayout.SetLayoutFlags(loadingView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loadingView, new Rectangle(0, 0, 1, 1));
            loadingView.BackgroundColor = new Color(0, 0, 0, 0.501960813999176);
            loadingView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
            loadingView.Content = activityIndicator;
            mainAbsolute.Children.Add(loadingView);

            // Requisition list
            var listScrollView = new ScrollView { Padding = new Thickness(0) };
            AbsoluteLayout.SetLayoutFlags(listScrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listScrollView, new Rectangle(0, 0, 1, 1));
            listScrollView.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsFilter", converter: (IValueConverter)FindStaticResource("boolInvert")));
            var listStack = new StackLayout { Padding = new Thickness(0), Spacing = 0 };
            listStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AssetRequisitionLists"));
            var itemTemplate = new DataTemplate();
            var templateLoader = new ff
            {
                root = this,
                parentValues = new object[] { itemTemplate, listStack, listScrollView, mainAbsolute, this }
            };
            ((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(listStack, itemTemplate);
            listScrollView.Content = listStack;
            mainAbsolute.Children.Add(listScrollView);

            // Filter panel
            filterGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter"));
            AbsoluteLayout.SetLayoutFlags(filterGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filterGrid, new Rectangle(0, 0, 1, 1));
            filterGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            };
            filterGrid.RowSpacing = 0;

            var filterScrollView = new ScrollView();
            Grid.SetRow(filterScrollView, 0);
            var filterStack = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            // Document code
            filterStack.Children.Add(CreateHeaderLabel("DocumentCode"));
            var documentCodeInner = new StackLayout { Orientation = StackOrientation.Horizontal };
            var documentCodeView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5)
            };
            var documentCodeEntry = new BorderlessEntry
            {
                Placeholder = Translate("DocumentCode"),
                PlaceholderColor = Color.Gray,
                TextColor = Color.Black
            };
            documentCodeEntry.SetBinding(Entry.TextProperty, new Binding("DocumentCodeFilter"));
            documentCodeEntry.FontSize = 18;
            documentCodeView.Content = documentCodeEntry;
            documentCodeInner.Children.Add(documentCodeView);
            filterStack.Children.Add(CreateBorderFrame(documentCodeInner));

            // Document date
            filterStack.Children.Add(CreateHeaderLabel("DocumentDate"));
            var documentDateInner = new StackLayout { Orientation = StackOrientation.Horizontal };
            documentDateView.HorizontalOptions = LayoutOptions.FillAndExpand;
            documentDateView.Margin = new Thickness(0);
            documentDateView.Padding = new Thickness(5);
            var documentDatePicker = new ClearableDatePicker();
            documentDatePicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty,
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            documentDatePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            documentDatePicker.DoneText = Translate("OK");
            documentDatePicker.ClearText = Translate("Clear");
            documentDatePicker.PlaceHolder = Translate("DocumentDate");
            documentDatePicker.SetBinding(ClearableDatePicker.NullableDateProperty, new Binding("DocumentDateFilter"));
            documentDatePicker.SetBinding(DatePicker.TextColorProperty, new Binding("DocumentDateFilterTextColor"));
            documentDateView.Content = documentDatePicker;
            documentDateInner.Children.Add(documentDateView);
            filterStack.Children.Add(CreateBorderFrame(documentDateInner));

            // Document date to
            filterStack.Children.Add(CreateHeaderLabel("To"));
            var documentDateToInner = new StackLayout { Orientation = StackOrientation.Horizontal };
            documentDateToView.HorizontalOptions = LayoutOptions.FillAndExpand;
            documentDateToView.Margin = new Thickness(0);
            documentDateToView.Padding = new Thickness(5);
            var documentDateToPicker = new ClearableDatePicker();
            documentDateToPicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty,
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            documentDateToPicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            documentDateToPicker.DoneText = Translate("OK");
            documentDateToPicker.ClearText = Translate("Clear");
            documentDateToPicker.PlaceHolder = Translate("To");
            documentDateToPicker.SetBinding(ClearableDatePicker.NullableDateProperty, new Binding("DocumentDateToFilter"));
            documentDateToPicker.SetBinding(DatePicker.TextColorProperty, new Binding("DocumentDateToFilterTextColor"));
            documentDateToView.Content = documentDateToPicker;
            documentDateToInner.Children.Add(documentDateToView);
            filterStack.Children.Add(CreateBorderFrame(documentDateToInner));

            // Organization
            filterStack.Children.Add(CreateHeaderLabel("MinozoOrg"));
            var organizationInner = new StackLayout { Orientation = StackOrientation.Horizontal };
            var organizationView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 10)
            };
            var organizationTap = new TapGestureRecognizer();
            organizationTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OrganizationListPageCommand"));
            organizationView.GestureRecognizers.Add(organizationTap);
            var organizationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = new Thickness(5)
            };
            organizationLabel.SetBinding(Label.TextProperty, new Binding("OrganizationText"));
            organizationLabel.FontSize = 18;
            organizationLabel.SetBinding(Label.TextColorProperty, new Binding("OrganizationTextColor"));
            organizationView.Content = organizationLabel;
            organizationInner.Children.Add(organizationView);
            var organizationIcon = new IconImage();
            organizationIcon.SetBinding(IconImage.IconProperty, new Binding("OrganizationIcon"));
            organizationIcon.SetValue(IconImage.IconSizeProperty, 20d);
            organizationIcon.VerticalOptions = LayoutOptions.Center;
            organizationIcon.SetBinding(IconImage.IconColorProperty, new Binding("OrganizationIconColor"));
            organizationIcon.Margin = new Thickness(0, 0, 15, 0);
            var organizationToggleTap = new TapGestureRecognizer();
            organizationToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OrganizationToggleCommand"));
            organizationIcon.GestureRecognizers.Add(organizationToggleTap);
            organizationInner.Children.Add(organizationIcon);
            filterStack.Children.Add(CreateBorderFrame(organizationInner));

            // Status
            filterStack.Children.Add(CreateHeaderLabel("Status"));
            var statusInner = new StackLayout { Orientation = StackOrientation.Horizontal };
            var statusView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 10)
            };
            var statusTap = new TapGestureRecognizer();
            statusTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("StatusListPageCommand"));
            statusView.GestureRecognizers.Add(statusTap);
            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = new Thickness(5)
            };
            statusLabel.SetBinding(Label.TextProperty, new Binding("StatusText"));
            statusLabel.FontSize = 18;
            statusLabel.SetBinding(Label.TextColorProperty, new Binding("StatusTextColor"));
            statusView.Content = statusLabel;
            statusInner.Children.Add(statusView);
            var statusIcon = new IconImage();
            statusIcon.SetBinding(IconImage.IconProperty, new Binding("StatusIcon"));
            statusIcon.SetValue(IconImage.IconSizeProperty, 20d);
            statusIcon.VerticalOptions = LayoutOptions.Center;
            statusIcon.SetBinding(IconImage.IconColorProperty, new Binding("StatusIconColor"));
            statusIcon.Margin = new Thickness(0, 0, 15, 0);
            var statusToggleTap = new TapGestureRecognizer();
            statusToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("StatusToggleCommand"));
            statusIcon.GestureRecognizers.Add(statusToggleTap);
            statusInner.Children.Add(statusIcon);
            filterStack.Children.Add(CreateBorderFrame(statusInner));

            filterScrollView.Content = filterStack;
            filterGrid.Children.Add(filterScrollView);

            // Bottom buttons
            var buttonGrid = new Grid();
            Grid.SetRow(buttonGrid, 1);
            buttonGrid.Style = (Style)FindStaticResource("btmGrid");
            buttonGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            };
            buttonGrid.ColumnSpacing = 10;

            var searchButton = new Button();
            Grid.SetColumn(searchButton, 0);
            searchButton.Style = (Style)FindStaticResource("btnBlue");
            searchButton.Text = Translate("Search");
            searchButton.SetBinding(Button.CommandProperty, new Binding("SearchCommand"));
            buttonGrid.Children.Add(searchButton);

            var clearButton = new Button();
            Grid.SetColumn(clearButton, 1);
            clearButton.Style = (Style)FindStaticResource("btnGray");
            clearButton.Text = Translate("Clear");
            clearButton.SetBinding(Button.CommandProperty, new Binding("ClearCommand"));
            buttonGrid.Children.Add(clearButton);

            filterGrid.Children.Add(buttonGrid);
            mainAbsolute.Children.Add(filterGrid);

            Content = mainAbsolute;
        }

        private static Label CreateHeaderLabel(string key)
        {
            return new Label
            {
                Text = Translate(key),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
        }

        private static Frame CreateBorderFrame(View content)
        {
            return new Frame
            {
                CornerRadius = 10f,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = content
            };
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static object FindStaticResource(string key)
        {
            // Looks only in application-level resources, not in the page's own.
            return Application.Current.Resources[key];
        }
    }
}
