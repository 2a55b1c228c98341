/*
 * Builds the add-items page in code, binding its controls to view-model properties.
 */
using System.Linq;

using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetBorrowFormAddItemsPage : ContentPage
    {
        /// <summary>
        /// Children added later draw on top, so the loading overlay covers the filter panel.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(TitleProperty, nameof(AssetBorrowFormAddItemsPageViewModel.PageTitle));

            var filterToggleItem = new ToolbarItem { Text = "Filter" };
            filterToggleItem.SetBinding(MenuItem.CommandProperty, nameof(AssetBorrowFormAddItemsPageViewModel.FilterToggleCommand));
            ToolbarItems.Add(filterToggleItem);

            loading = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.3),
                Content = loading
            };
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetBorrowFormAddItemsPageViewModel.IsLoading));
            loading.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AssetBorrowFormAddItemsPageViewModel.IsLoading));

            var filterTextLabel = new Label { Margin = new Thickness(10, 5) };
            filterTextLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetBorrowFormAddItemsPageViewModel.IsFilter));
            filterTextLabel.SetBinding(Label.TextProperty, nameof(AssetBorrowFormAddItemsPageViewModel.FilterText));

            var assetList = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            assetList.SetBinding(ListView.ItemsSourceProperty, nameof(AssetBorrowFormAddItemsPageViewModel.AssetList));
            assetList.ItemTemplate = CreateErpAssetSelectorTemplate();

            var addButton = new Button { Text = "Add", Margin = new Thickness(10) };
            addButton.SetBinding(Button.CommandProperty, nameof(AssetBorrowFormAddItemsPageViewModel.AddCommand));

            var mainLayout = new StackLayout { Spacing = 0 };
            mainLayout.Children.Add(filterTextLabel);
            mainLayout.Children.Add(assetList);
            mainLayout.Children.Add(addButton);

            var assetCodeEntry = new Entry { Placeholder = "Asset code" };
            assetCodeEntry.SetBinding(Entry.TextProperty, nameof(AssetBorrowFormAddItemsPageViewModel.AssetCode));

            var qrScanButton = new Button { Text = "QR" };
            qrScanButton.SetBinding(Button.CommandProperty, nameof(AssetBorrowFormAddItemsPageViewModel.QRScanCommand));

            var assetNumberGFMISEntry = new Entry { Placeholder = "GFMIS asset number" };
            assetNumberGFMISEntry.SetBinding(Entry.TextProperty, nameof(AssetBorrowFormAddItemsPageViewModel.AssetNumberGFMIS));

            var searchButton = new Button { Text = "Search" };
            searchButton.SetBinding(Button.CommandProperty, nameof(AssetBorrowFormAddItemsPageViewModel.SearchCommand));

            var clearButton = new Button { Text = "Clear" };
            clearButton.SetBinding(Button.CommandProperty, nameof(AssetBorrowFormAddItemsPageViewModel.ClearCommand));

            filter = new Grid
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            filter.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetBorrowFormAddItemsPageViewModel.IsFilter));
            filter.Children.Add(assetCodeEntry, 0, 0);
            filter.Children.Add(qrScanButton, 1, 0);
            filter.Children.Add(assetNumberGFMISEntry, 0, 1);
            Grid.SetColumnSpan(assetNumberGFMISEntry, 2);
            filter.Children.Add(searchButton, 0, 2);
            filter.Children.Add(clearButton, 1, 2);

            abs_layout = new AbsoluteLayout();
            abs_layout.Children.Add(mainLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(filter, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            abs_layout.Children.Add(loading_layout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            Content = abs_layout;
        }
    }
}
