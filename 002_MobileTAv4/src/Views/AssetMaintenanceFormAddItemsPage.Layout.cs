/*
 * Builds the asset-picking page in code: a loading overlay, a searchable asset list with an Add
 * button, and a filter panel shown when IsFilter is true, with the list bound to IsFilter through
 * the boolInvert converter.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetMaintenanceFormAddItemsPage : ContentPage
    {
        public AssetMaintenanceFormAddItemsPage()
        {
            InitializeComponent();
        }

        private static object GetResource(string key)
        {
            // A missing key yields null rather than throwing.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
        }

        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(TitleProperty, "PageTitle");

            var filterToolbarItem = new IconToolbarItem();
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            filterToolbarItem.Priority = 0;
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterToolbarItem);

            abs_layout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Loading overlay
            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromHex("#80000000")
            };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            loading = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40
            };
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            loading_layout.Content = loading;
            abs_layout.Children.Add(loading_layout);

            // Asset list
            var listGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(listGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listGrid, new Rectangle(0, 0, 1, 1));
            listGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter", converter: (IValueConverter)GetResource("boolInvert")));

            var searchBar = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(searchBar, 0);

            var filterTextEntry = new BorderlessEntry { FontSize = 18 };
            filterTextEntry.SetBinding(Entry.TextProperty, "FilterText");

            var filterTextHolder = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 2),
                Content = filterTextEntry
            };

            var filterTextFrame = new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = filterTextHolder
            };

            searchBar.Children.Add(new ContentView
            {
                Padding = new Thickness(15, 10),
                Content = filterTextFrame
            });
            searchBar.Children.Add(new BoxView { Style = (Style)GetResource("verticalLine") });
            listGrid.Children.Add(searchBar);

            var assetListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(assetListView, 1);
            assetListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "AssetList");
            assetListView.ItemAppearing += ListView_ItemAppearing;

            assetListView.ItemTemplate = CreateAssetItemTemplate();
            listGrid.Children.Add(assetListView);

            var addButtonGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Style = (Style)GetResource("btmGrid")
            };
            Grid.SetRow(addButtonGrid, 2);

            var addButton = new Button
            {
                Text = Translate("Add"),
                Style = (Style)GetResource("btnBlue")
            };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");
            addButtonGrid.Children.Add(addButton);
            listGrid.Children.Add(addButtonGrid);

            abs_layout.Children.Add(listGrid);

            // Filter panel
            filter = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 10
            };
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, 1));
            filter.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");

            var fieldsGrid = new Grid
            {
                Padding = new Thickness(15, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            Grid.SetRow(fieldsGrid, 0);

            var fieldsStack = new StackLayout();

            fieldsStack.Children.Add(new Label
            {
                Text = Translate("AssetCode"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            });

            var assetCodeEntry = new BorderlessEntry
            {
                Placeholder = Translate("InputOrClickButton"),
                FontSize = 18
            };
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");

            var assetCodeHolder = new ContentView { Content = assetCodeEntry };
            Grid.SetRow(assetCodeHolder, 0);
            Grid.SetColumn(assetCodeHolder, 0);

            var scanButton = new ContentView { Padding = new Thickness(10) };
            Grid.SetRow(scanButton, 0);
            Grid.SetColumn(scanButton, 1);
            var scanTap = new TapGestureRecognizer();
            scanTap.SetBinding(TapGestureRecognizer.CommandProperty, "QRScanCommand");
            scanButton.GestureRecognizers.Add(scanTap);

            var scanIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            scanIcon.SetValue(IconImage.IconProperty, "fas-qrcode");
            scanIcon.SetValue(IconImage.IconSizeProperty, 20d);
            scanIcon.SetValue(IconImage.IconColorProperty, Color.Gray);
            scanButton.Content = scanIcon;

            var assetCodeGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnSpacing = 10,
                RowSpacing = 10,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            assetCodeGrid.Children.Add(assetCodeHolder);
            assetCodeGrid.Children.Add(scanButton);

            fieldsStack.Children.Add(new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                Padding = new Thickness(5),
                Content = assetCodeGrid
            });

            fieldsStack.Children.Add(new Label
            {
                Text = Translate("AssetNumberGFMIS"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            });

            var assetNumberEntry = new BorderlessEntry { FontSize = 18 };
            assetNumberEntry.SetBinding(Entry.TextProperty, "AssetNumberGFMIS");

            var assetNumberStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            assetNumberStack.Children.Add(new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                Content = assetNumberEntry
            });

            fieldsStack.Children.Add(new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = assetNumberStack
            });

            fieldsGrid.Children.Add(new ScrollView { Content = fieldsStack });
            filter.Children.Add(fieldsGrid);

            var filterButtons = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(filterButtons, 1);
            filterButtons.Children.Add(new BoxView { Style = (Style)GetResource("verticalLine") });

            var filterButtonGrid = new Grid
            {
                ColumnSpacing = 10,
                RowSpacing = 10,
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("btmGrid")
            };

            var searchButton = new Button
            {
                Text = Translate("Search"),
                Style = (Style)GetResource("btnBlue")
            };
            Grid.SetRow(searchButton, 0);
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            filterButtonGrid.Children.Add(searchButton);

            var clearButton = new Button
            {
                Text = Translate("Clear"),
                Style = (Style)GetResource("btnGray")
            };
            Grid.SetRow(clearButton, 0);
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            filterButtonGrid.Children.Add(clearButton);

            filterButtons.Children.Add(filterButtonGrid);
            filter.Children.Add(filterButtons);

            abs_layout.Children.Add(filter);

            Content = abs_layout;
        }
    }
}
