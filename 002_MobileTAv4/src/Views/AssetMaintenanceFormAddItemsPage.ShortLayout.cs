/*
 * Builds the page's whole visual tree in code and binds every control to properties and commands
 * resolved from the page's BindingContext. An AbsoluteLayout stacks three full-width layers in
 * insertion order: the main list column, a translucent loading overlay, and a filter panel drawn
 * topmost. The overlay's visibility follows IsLoading, and the filter panel and its summary label
 * follow IsFilter, so the view model decides which layers show.
 */
namespace MobileTAv4.Views
{
    using Xamarin.Forms;

    public partial class AssetMaintenanceFormAddItemsPage : global::Xamarin.Forms.ContentPage
    {
        private void BuildLayout()
        {
            contentPage = this;
            this.SetBinding(Page.TitleProperty, "PageTitle");

            // Only the command is bound here; whether the filter panel appears depends on what
            // FilterToggleCommand does to IsFilter.
            var filterToggleItem = new ToolbarItem { Text = "Filter" };
            filterToggleItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            ToolbarItems.Add(filterToggleItem);

            // Shares the IsFilter binding with the filter grid, so the summary text shows and
            // hides together with the panel.
            var filterTextLabel = new Label { Margin = new Thickness(10, 5) };
            filterTextLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");
            filterTextLabel.SetBinding(Label.TextProperty, "FilterText");

            // HasUnevenRows lets each row size to its content, and FillAndExpand gives the list
            // all leftover height so the Add button stays at the bottom.
            var assetListView = new ListView { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand };
            assetListView.SetBinding(ListView.ItemsSourceProperty, "AssetList");

            var addButton = new Button { Text = "Add", Margin = new Thickness(10) };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");

            var mainLayout = new StackLayout { Spacing = 0 };
            mainLayout.Children.Add(filterTextLabel);
            mainLayout.Children.Add(assetListView);
            mainLayout.Children.Add(addButton);

            // The spinner and its dimming container both bind to IsLoading, so they run and show
            // together.
            loading = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.3),
                Content = loading
            };
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            // Two columns by three rows: entry and Scan button share row 0, the GFMIS entry fills
            // row 1, and the Search and Clear buttons fill row 2.
            filter = new Grid
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                RowSpacing = 5,
                ColumnSpacing = 5
            };
            filter.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");
            // The star column takes the remaining width; the auto column fits the Scan button.
            filter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var assetCodeEntry = new Entry { Placeholder = "Asset code" };
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");

            var qrScanButton = new Button { Text = "Scan" };
            qrScanButton.SetBinding(Button.CommandProperty, "QRScanCommand");

            var assetNumberEntry = new Entry { Placeholder = "GFMIS asset number" };
            assetNumberEntry.SetBinding(Entry.TextProperty, "AssetNumberGFMIS");

            var searchButton = new Button { Text = "Search", HorizontalOptions = LayoutOptions.FillAndExpand };
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");

            var clearButton = new Button { Text = "Clear", HorizontalOptions = LayoutOptions.FillAndExpand };
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");

            var filterButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
            filterButtons.Children.Add(searchButton);
            filterButtons.Children.Add(clearButton);

            filter.Children.Add(assetCodeEntry, 0, 0);
            filter.Children.Add(qrScanButton, 1, 0);
            // Arguments are left, right, top, bottom with exclusive ends, so columns 0 to 2 span
            // both columns within row 1.
            filter.Children.Add(assetNumberEntry, 0, 2, 1, 2);
            filter.Children.Add(filterButtons, 0, 2, 2, 3);

            abs_layout = new AbsoluteLayout();

            // With AbsoluteLayoutFlags.All, the rectangle (0, 0, 1, 1) is proportional and fills
            // the whole page.
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(mainLayout);

            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(loading_layout);

            // Only width is proportional, so x and y stay at absolute 0 and height is the panel's
            // own measured size, pinning it across the top.
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.WidthProportional);
            abs_layout.Children.Add(filter);

            Content = abs_layout;
        }
    }
}
