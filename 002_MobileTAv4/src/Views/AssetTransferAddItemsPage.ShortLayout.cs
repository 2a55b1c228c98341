/*
 * Builds the asset-transfer add-items page in code, binding each control to view-model properties
 * by name, then layering the list, filter panel and loading overlay.
 */
using MobileTAv4.Models;
using MobileTAv4.Models.API;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System.Linq;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class AssetTransferAddItemsPage : ContentPage
    {

        #region Fields
        #endregion

        #region Constructors

        public AssetTransferAddItemsPage()
        {
            InitializeComponent();

        }
        #endregion


        #region Methods

        /// <summary>
        /// Later AbsoluteLayout children draw on top, so the loading overlay covers the filter,
        /// which covers the list; the list ignores taps while IsFilter is true.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(TitleProperty, nameof(AssetTransferAddItemsPageViewModel.PageTitle));

            var filterToggleItem = new ToolbarItem { Text = "Filter" };
            filterToggleItem.SetBinding(MenuItem.CommandProperty, nameof(AssetTransferAddItemsPageViewModel.FilterToggleCommand));
            ToolbarItems.Add(filterToggleItem);

            loading = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AssetTransferAddItemsPageViewModel.IsLoading));

            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.3),
                Content = loading
            };
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetTransferAddItemsPageViewModel.IsLoading));

            var searchBar = new SearchBar { Placeholder = "Search" };
            searchBar.SetBinding(SearchBar.TextProperty, nameof(AssetTransferAddItemsPageViewModel.FilterText));

            var assetListView = new ListView { HasUnevenRows = true };
            assetListView.SetBinding(ListView.ItemsSourceProperty, nameof(AssetTransferAddItemsPageViewModel.AssetList));

            var addButton = new Button { Text = "Add" };
            addButton.SetBinding(Button.CommandProperty, nameof(AssetTransferAddItemsPageViewModel.AddCommand));

            var mainLayout = new StackLayout
            {
                Padding = 10,
                Children = { searchBar, assetListView, addButton }
            };
            mainLayout.SetBinding(VisualElement.InputTransparentProperty, nameof(AssetTransferAddItemsPageViewModel.IsFilter));

            var assetCodeEntry = new Entry { Placeholder = "Asset code" };
            assetCodeEntry.SetBinding(Entry.TextProperty, nameof(AssetTransferAddItemsPageViewModel.AssetCode));

            var qrScanButton = new Button { Text = "QR" };
            qrScanButton.SetBinding(Button.CommandProperty, nameof(AssetTransferAddItemsPageViewModel.QRScanCommand));

            var assetNumberGfmisEntry = new Entry { Placeholder = "GFMIS asset number" };
            assetNumberGfmisEntry.SetBinding(Entry.TextProperty, nameof(AssetTransferAddItemsPageViewModel.AssetNumberGFMIS));

            var searchButton = new Button { Text = "Search" };
            searchButton.SetBinding(Button.CommandProperty, nameof(AssetTransferAddItemsPageViewModel.SearchCommand));

            var clearButton = new Button { Text = "Clear" };
            clearButton.SetBinding(Button.CommandProperty, nameof(AssetTransferAddItemsPageViewModel.ClearCommand));

            filter = new Grid
            {
                BackgroundColor = Color.White,
                Padding = 10,
                RowSpacing = 10,
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            filter.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetTransferAddItemsPageViewModel.IsFilter));
            filter.Children.Add(assetCodeEntry, 0, 2, 0, 1);
            filter.Children.Add(qrScanButton, 2, 0);
            filter.Children.Add(assetNumberGfmisEntry, 0, 3, 1, 2);
            filter.Children.Add(searchButton, 0, 2);
            filter.Children.Add(clearButton, 1, 3, 2, 3);

            abs_layout = new AbsoluteLayout();

            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(mainLayout);

            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            abs_layout.Children.Add(filter);

            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(loading_layout);

            Content = abs_layout;
        }
        #endregion


        #region Handlers
        #endregion
    }
}
