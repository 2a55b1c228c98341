/*
 * Builds the page's controls in code and binds each one to view-model properties by name.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System.Timers;
using Xamarin.Essentials;
using MobileTAv4.Models;

namespace MobileTAv4.Views
{
    public partial class AssetWriteOffGroupAddItemPage : ContentPage
    {
        /// <summary>
        /// Later children of the absolute layout draw on top, so the loading overlay covers the
        /// filter panel.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(Page.TitleProperty, "PageTitle");

            var filterToolbarItem = new ToolbarItem { Text = "Filter" };
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            ToolbarItems.Add(filterToolbarItem);

            abs_layout = new AbsoluteLayout();

            // Loading overlay
            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.3)
            };
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            loading = new ActivityIndicator
            {
                Color = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loading.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loading_layout.Content = loading;

            // Main content
            var filterTextLabel = new Label { Margin = new Thickness(10, 5) };
            filterTextLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");
            filterTextLabel.SetBinding(Label.TextProperty, "FilterText");

            var assetListView = new ListView
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            assetListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "AssetList");
            assetListView.ItemTemplate = CreateAssetSelectorItemTemplate();
            assetListView.ItemAppearing += ListView_ItemAppearing;

            var addButton = new Button { Text = "Add", Margin = new Thickness(10) };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");

            var mainLayout = new StackLayout
            {
                Spacing = 0,
                Children = { filterTextLabel, assetListView, addButton }
            };

            // Filter panel
            filter = new Grid
            {
                Padding = new Thickness(10),
                RowSpacing = 8,
                BackgroundColor = Color.White
            };
            filter.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");

            var assetCodeEntry = new Entry
            {
                Placeholder = "Asset code",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");

            var qrScanButton = new Button { Text = "QR" };
            qrScanButton.SetBinding(Button.CommandProperty, "QRScanCommand");

            var assetCodeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { assetCodeEntry, qrScanButton }
            };

            var lifeEndDateCheckBox = new CheckBox();
            lifeEndDateCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsLifeEndDate");

            var lifeEndDateRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    lifeEndDateCheckBox,
                    new Label { Text = "Life end date", VerticalOptions = LayoutOptions.Center }
                }
            };

            var receiveDateFromPicker = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand };
            receiveDateFromPicker.SetBinding(DatePicker.DateProperty, "ReceiveDateFrom");
            receiveDateFromPicker.SetBinding(DatePicker.TextColorProperty, "ReceiveDateFromTextColor");

            var receiveDateToPicker = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand };
            receiveDateToPicker.SetBinding(DatePicker.DateProperty, "ReceiveDateTo");
            receiveDateToPicker.SetBinding(DatePicker.TextColorProperty, "ReceiveDateToTextColor");

            var receiveDateRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    receiveDateFromPicker,
                    new Label { Text = "-", VerticalOptions = LayoutOptions.Center },
                    receiveDateToPicker
                }
            };

            // Asset type selector
            var assetTypeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            assetTypeLabel.SetBinding(Label.TextProperty, "AssetTypeText");
            assetTypeLabel.SetBinding(Label.TextColorProperty, "AssetTypeTextColor");
            var assetTypeSelectTap = new TapGestureRecognizer();
            assetTypeSelectTap.SetBinding(TapGestureRecognizer.CommandProperty, "AssetTypeSelectCommand");
            assetTypeLabel.GestureRecognizers.Add(assetTypeSelectTap);

            var assetTypeIconLabel = new Label { VerticalOptions = LayoutOptions.Center };
            assetTypeIconLabel.SetBinding(Label.TextProperty, "AssetTypeIcon");
            assetTypeIconLabel.SetBinding(Label.TextColorProperty, "AssetTypeIconColor");
            var assetTypeToggleTap = new TapGestureRecognizer();
            assetTypeToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, "AssetTypeToggleCommand");
            assetTypeIconLabel.GestureRecognizers.Add(assetTypeToggleTap);

            var assetTypeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Children = { assetTypeLabel, assetTypeIconLabel }
            };

            // Asset class selector
            var assetClassLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var assetClassSelectTap = new TapGestureRecognizer();
            assetClassSelectTap.SetBinding(TapGestureRecognizer.CommandProperty, "AssetClassSelectCommand");
            assetClassLabel.GestureRecognizers.Add(assetClassSelectTap);
            assetClassLabel.SetBinding(Label.TextProperty, "AssetClassText");
            assetClassLabel.SetBinding(Label.TextColorProperty, "AssetClassTextColor");

            var assetClassIconLabel = new Label { VerticalOptions = LayoutOptions.Center };
            assetClassIconLabel.SetBinding(Label.TextProperty, "AssetClassIcon");
            assetClassIconLabel.SetBinding(Label.TextColorProperty, "AssetClassIconColor");
            var assetClassToggleTap = new TapGestureRecognizer();
            assetClassToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, "AssetClassToggleCommand");
            assetClassIconLabel.GestureRecognizers.Add(assetClassToggleTap);

            var assetClassRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5),
                Children = { assetClassLabel, assetClassIconLabel }
            };
            assetClassRow.SetBinding(VisualElement.BackgroundColorProperty, "AssetClassBackColor");

            var searchButton = new Button { Text = "Search", HorizontalOptions = LayoutOptions.FillAndExpand };
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");

            var clearButton = new Button { Text = "Clear", HorizontalOptions = LayoutOptions.FillAndExpand };
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");

            var buttonRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { searchButton, clearButton }
            };

            filter.Children.Add(assetCodeRow, 0, 0);
            filter.Children.Add(lifeEndDateRow, 0, 1);
            filter.Children.Add(receiveDateRow, 0, 2);
            filter.Children.Add(assetTypeRow, 0, 3);
            filter.Children.Add(assetClassRow, 0, 4);
            filter.Children.Add(buttonRow, 0, 5);

            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(mainLayout);

            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.PositionProportional);
            abs_layout.Children.Add(filter);

            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            abs_layout.Children.Add(loading_layout);

            Content = abs_layout;
        }
    }
}
