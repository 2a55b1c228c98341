/*
 * Builds the page in code as a full-screen absolute layout holding a loading overlay, the asset
 * list and a filter form; the list shows only while IsFilter is false, the form only while it is
 * true.
 */
using System.Linq;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetBorrowFormAddItemsPage : ContentPage
    {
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
            loading = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40
            };
            loading.SetBinding(IsVisibleProperty, "IsLoading");

            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromHex("#80000000"),
                Content = loading
            };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(IsVisibleProperty, "IsLoading");
            abs_layout.Children.Add(loading_layout);

            // Asset list
            var listGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            AbsoluteLayout.SetLayoutFlags(listGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listGrid, new Rectangle(0, 0, 1, 1));
            listGrid.SetBinding(IsVisibleProperty, new Binding("IsFilter", converter: (IValueConverter)FindAppResource("boolInvert")));

            var filterTextEntry = new BorderlessEntry { FontSize = 18 };
            filterTextEntry.SetBinding(Entry.TextProperty, "FilterText");

            var filterTextFrame = new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 2),
                    Content = filterTextEntry
                }
            };

            var headerLayout = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(headerLayout, 0);
            headerLayout.Children.Add(new ContentView
            {
                Padding = new Thickness(15, 10),
                Content = filterTextFrame
            });
            headerLayout.Children.Add(new BoxView { Style = (Style)FindAppResource("verticalLine") });
            listGrid.Children.Add(headerLayout);

            var assetListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(assetListView, 1);
            assetListView.SetBinding(ListView.ItemsSourceProperty, "AssetList");
            assetListView.ItemAppearing += ListView_ItemAppearing;

            assetListView.ItemTemplate = CreateErpAssetSelectorTemplate();
            listGrid.Children.Add(assetListView);

            var addButtonGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Style = (Style)FindAppResource("btmGrid")
            };
            Grid.SetRow(addButtonGrid, 2);

            var addButton = new Button
            {
                Text = Translate("Add"),
                Style = (Style)FindAppResource("btnBlue")
            };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");
            addButtonGrid.Children.Add(addButton);
            listGrid.Children.Add(addButtonGrid);

            abs_layout.Children.Add(listGrid);

            // Filter panel
            filter = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 10
            };
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, 1));
            filter.SetBinding(IsVisibleProperty, "IsFilter");

            var filterFormGrid = new Grid
            {
                Padding = new Thickness(15, 10),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            Grid.SetRow(filterFormGrid, 0);

            var filterFormLayout = new StackLayout();

            filterFormLayout.Children.Add(new Label
            {
                Text = Translate("AssetCode"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            });

            var assetCodeGrid = new Grid
            {
                Padding = new Thickness(0),
                ColumnSpacing = 10,
                RowSpacing = 10,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var assetCodeEntry = new BorderlessEntry
            {
                Placeholder = Translate("InputOrClickButton"),
                FontSize = 18
            };
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");

            var assetCodeEntryView = new ContentView { Content = assetCodeEntry };
            Grid.SetRow(assetCodeEntryView, 0);
            Grid.SetColumn(assetCodeEntryView, 0);
            assetCodeGrid.Children.Add(assetCodeEntryView);

            var qrScanTap = new TapGestureRecognizer();
            qrScanTap.SetBinding(TapGestureRecognizer.CommandProperty, "QRScanCommand");

            var qrScanIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            qrScanIcon.SetValue(IconImage.IconProperty, "fas-qrcode");
            qrScanIcon.SetValue(IconImage.IconSizeProperty, 20d);
            qrScanIcon.SetValue(IconImage.IconColorProperty, Color.Gray);

            var qrScanView = new ContentView
            {
                Padding = new Thickness(10),
                Content = qrScanIcon
            };
            Grid.SetRow(qrScanView, 0);
            Grid.SetColumn(qrScanView, 1);
            qrScanView.GestureRecognizers.Add(qrScanTap);
            assetCodeGrid.Children.Add(qrScanView);

            filterFormLayout.Children.Add(new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                Padding = new Thickness(5),
                Content = assetCodeGrid
            });

            filterFormLayout.Children.Add(new Label
            {
                Text = Translate("AssetNumberGFMIS"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            });

            var assetNumberEntry = new BorderlessEntry { FontSize = 18 };
            assetNumberEntry.SetBinding(Entry.TextProperty, "AssetNumberGFMIS");

            var assetNumberLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            assetNumberLayout.Children.Add(new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                Content = assetNumberEntry
            });

            filterFormLayout.Children.Add(new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = assetNumberLayout
            });

            filterFormGrid.Children.Add(new ScrollView { Content = filterFormLayout });
            filter.Children.Add(filterFormGrid);

            var filterButtonsLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(filterButtonsLayout, 1);
            filterButtonsLayout.Children.Add(new BoxView { Style = (Style)FindAppResource("verticalLine") });

            var filterButtonsGrid = new Grid
            {
                ColumnSpacing = 10,
                RowSpacing = 10,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindAppResource("btmGrid")
            };

            var searchButton = new Button
            {
                Text = Translate("Search"),
                Style = (Style)FindAppResource("btnBlue")
            };
            Grid.SetRow(searchButton, 0);
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            filterButtonsGrid.Children.Add(searchButton);

            var clearButton = new Button
            {
                Text = Translate("Clear"),
                Style = (Style)FindAppResource("btnGray")
            };
            Grid.SetRow(clearButton, 0);
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            filterButtonsGrid.Children.Add(clearButton);

            filterButtonsLayout.Children.Add(filterButtonsGrid);
            filter.Children.Add(filterButtonsLayout);

            abs_layout.Children.Add(filter);

            Content = abs_layout;
        }

        private static object FindAppResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Gets the localized text by calling the translate markup extension directly, passing
            // no service provider.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
