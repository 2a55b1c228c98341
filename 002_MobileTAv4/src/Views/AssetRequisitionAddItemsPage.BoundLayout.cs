/*
 * Builds the asset requisition add-items page in code and connects every control to its view model
 * only through binding paths. The constructor loads the XAML, sets a new view model as binding
 * context, then ApplyBindings adds controls to the named XAML elements contentPage,
 * loading_layout, loading, filter and abs_layout, so InitializeComponent must run first. The asset
 * list layout fills abs_layout, while a filter panel holding a code entry, a date range and two
 * selector rows is added to the filter container, shown by IsFilter. CreateSelector builds each
 * selector row.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetRequisitionAddItemsPage : ContentPage
    {
        public AssetRequisitionAddItemsPage()
        {
            // Must run before ApplyBindings, since it creates the named elements that
            // ApplyBindings adds children to.
            InitializeComponent();
            // Controls created later inherit this context once added to the page tree, so their
            // binding paths resolve against this view model.
            BindingContext = new AssetRequisitionAddItemsPageViewModel();

            // Platform-specific call that only affects iOS, keeping content out of areas such as
            // the notch.
            On<iOS>().SetUseSafeArea(true);
            ApplyBindings();
        }

        private void ApplyBindings()
        {
            contentPage.SetBinding(Page.TitleProperty, "PageTitle");

            // Only the command is bound here; no text or icon is set on this toolbar item.
            var filterToggleItem = new ToolbarItem();
            filterToggleItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            contentPage.ToolbarItems.Add(filterToggleItem);

            // Overlay visibility and spinner both follow IsLoading, so they appear and stop
            // together.
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

            // The filter panel built below is also bound to IsFilter, so both hide together.
            filter.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");

            var filterTextBar = new SearchBar();
            filterTextBar.SetBinding(SearchBar.TextProperty, "FilterText");

            var assetListView = new CollectionView();
            assetListView.SetBinding(ItemsView.ItemsSourceProperty, "AssetList");

            var addButton = new Button();
            addButton.SetBinding(Button.CommandProperty, "AddCommand");

            var mainLayout = new StackLayout
            {
                Children = { filterTextBar, assetListView, addButton }
            };
            // Proportional bounds with all flags make the layout fill its parent; on a 400x800
            // abs_layout it becomes 400x800 at the origin.
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            // Inserting at index 0 places it first in child order, so children already in
            // abs_layout draw above it.
            abs_layout.Children.Insert(0, mainLayout);

            var filterPanel = new StackLayout();
            filterPanel.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");

            var assetCodeEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");

            var qrScanButton = new ImageButton();
            qrScanButton.SetBinding(ImageButton.CommandProperty, "QRScanCommand");

            filterPanel.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { assetCodeEntry, qrScanButton }
            });

            var receiveDateFromPicker = new DatePicker();
            receiveDateFromPicker.SetBinding(DatePicker.DateProperty, "ReceiveDateFrom");
            // Text color has its own binding, so the view model can color each date separately
            // from the other.
            receiveDateFromPicker.SetBinding(DatePicker.TextColorProperty, "ReceiveDateFromTextColor");

            var receiveDateToPicker = new DatePicker();
            receiveDateToPicker.SetBinding(DatePicker.DateProperty, "ReceiveDateTo");
            receiveDateToPicker.SetBinding(DatePicker.TextColorProperty, "ReceiveDateToTextColor");

            filterPanel.Children.Add(receiveDateFromPicker);
            filterPanel.Children.Add(receiveDateToPicker);

            // A null background path skips that binding, so this row keeps the default background,
            // unlike the asset class row.
            filterPanel.Children.Add(CreateSelector(
                null,
                "AssetTypeSelectCommand",
                "AssetTypeText",
                "AssetTypeTextColor",
                "AssetTypeIcon",
                "AssetTypeIconColor",
                "AssetTypeToggleCommand"));

            filterPanel.Children.Add(CreateSelector(
                "AssetClassBackColor",
                "AssetClassSelectCommand",
                "AssetClassText",
                "AssetClassTextColor",
                "AssetClassIcon",
                "AssetClassIconColor",
                "AssetClassToggleCommand"));

            var searchButton = new Button();
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");

            var clearButton = new Button();
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");

            filterPanel.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { searchButton, clearButton }
            });

            filter.Children.Add(filterPanel);
        }

        /// <summary>
        /// Returns a two-column grid: the star column gives the text label the remaining width, the
        /// auto column sizes to the icon. A tap on the grid runs the select command; a tap on the
        /// icon label runs the toggle command.
        /// </summary>
        private static View CreateSelector(string backColorPath, string selectCommandPath, string textPath, string textColorPath, string iconPath, string iconColorPath, string toggleCommandPath)
        {
            var selector = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // Background is bound only when a path is given.
            if (backColorPath != null)
            {
                selector.SetBinding(VisualElement.BackgroundColorProperty, backColorPath);
            }

            var selectTap = new TapGestureRecognizer();
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, selectCommandPath);
            selector.GestureRecognizers.Add(selectTap);

            var textLabel = new Label { VerticalOptions = LayoutOptions.Center };
            textLabel.SetBinding(Label.TextProperty, textPath);
            textLabel.SetBinding(Label.TextColorProperty, textColorPath);
            // The arguments are column then row, placing the text in column 0.
            selector.Children.Add(textLabel, 0, 0);

            var iconLabel = new Label { VerticalOptions = LayoutOptions.Center };
            iconLabel.SetBinding(Label.TextProperty, iconPath);
            iconLabel.SetBinding(Label.TextColorProperty, iconColorPath);

            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommandPath);
            iconLabel.GestureRecognizers.Add(toggleTap);
            selector.Children.Add(iconLabel, 1, 0);

            return selector;
        }
    }
}
