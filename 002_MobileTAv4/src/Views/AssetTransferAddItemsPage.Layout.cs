/*
 * Builds the page's view tree in code, with bindings to the view model throughout. A
 * search-and-list panel, a filter panel and a loading view all fill the same AbsoluteLayout. The
 * inverted IsFilter flag switches between the two panels, and IsLoading shows the loading view.
 */
using System;
using System.Collections.ObjectModel;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    public partial class AssetTransferAddItemsPage : ContentPage
    {
        private AssetTransferAddItemsPage contentPage;
        private AbsoluteLayout abs_layout;
        private ContentView loading_layout;
        private ActivityIndicator loading;
        private Grid filter;

        protected override bool OnBackButtonPressed()
        {
            // Tells subscribers before the default back navigation runs.
            MessagingCenter.Send(this, "remove_activity_log");
            return base.OnBackButtonPressed();
        }

        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(Page.TitleProperty, "PageTitle");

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
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");

            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 128),
                Content = loading
            };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            abs_layout.Children.Add(loading_layout);

            // Asset list
            var mainGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter", converter: GetResource<IValueConverter>("boolInvert")));

            var searchEntry = new BorderlessEntry
            {
                Placeholder = Translate("InputForSearch"),
                PlaceholderColor = Color.Gray,
                FontSize = 18
            };
            searchEntry.SetBinding(Entry.TextProperty, "FilterText");

            var searchFrame = new Frame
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
                    Content = searchEntry
                }
            };

            var searchBar = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                Padding = new Thickness(0),
                Spacing = 0,
                Children =
                {
                    new ContentView { Padding = new Thickness(15, 10), Content = searchFrame },
                    new BoxView { Style = GetResource<Style>("verticalLine") }
                }
            };
            Grid.SetRow(searchBar, 0);
            mainGrid.Children.Add(searchBar);

            var assetList = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(assetList, 1);
            assetList.SetBinding(ListView.ItemsSourceProperty, "AssetList");
            assetList.ItemAppearing += ListView_ItemAppearing;

            assetList.ItemTemplate = new DataTemplate(LoadDataTemplate);
            mainGrid.Children.Add(assetList);

            var addButton = new Button
            {
                Text = Translate("Add"),
                Style = GetResource<Style>("btnBlue")
            };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");

            var addGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Style = GetResource<Style>("btmGrid")
            };
            Grid.SetRow(addGrid, 2);
            addGrid.Children.Add(addButton);
            mainGrid.Children.Add(addGrid);

            abs_layout.Children.Add(mainGrid);

            // Filter panel
            filter = new Grid
            {
                RowSpacing = 10,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, 1));
            filter.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");

            var assetCodeLabel = new Label
            {
                Text = Translate("AssetCode"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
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
            qrScanView.GestureRecognizers.Add(qrScanTap);
            Grid.SetRow(qrScanView, 0);
            Grid.SetColumn(qrScanView, 1);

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
            assetCodeGrid.Children.Add(assetCodeEntryView);
            assetCodeGrid.Children.Add(qrScanView);

            var assetCodeFrame = new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                Padding = new Thickness(5),
                Content = assetCodeGrid
            };

            var assetNumberLabel = new Label
            {
                Text = Translate("AssetNumberGFMIS"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };

            var assetNumberEntry = new BorderlessEntry
            {
                Placeholder = Translate("All"),
                Keyboard = Keyboard.Numeric,
                FontSize = 18
            };
            assetNumberEntry.SetBinding(Entry.TextProperty, "AssetNumberGFMIS");

            var assetNumberFrame = new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(3),
                IsClippedToBounds = true,
                Content = assetNumberEntry
            };

            var filterFields = new StackLayout
            {
                Children = { assetCodeLabel, assetCodeFrame, assetNumberLabel, assetNumberFrame }
            };

            var filterFieldsGrid = new Grid
            {
                Padding = new Thickness(15, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            Grid.SetRow(filterFieldsGrid, 0);
            filterFieldsGrid.Children.Add(new ScrollView { Content = filterFields });
            filter.Children.Add(filterFieldsGrid);

            var searchButton = new Button
            {
                Text = Translate("Search"),
                Style = GetResource<Style>("btnBlue")
            };
            Grid.SetRow(searchButton, 0);
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");

            var clearButton = new Button
            {
                Text = Translate("Clear"),
                Style = GetResource<Style>("btnGray")
            };
            Grid.SetRow(clearButton, 0);
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");

            var filterButtonsGrid = new Grid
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
                Style = GetResource<Style>("btmGrid")
            };
            filterButtonsGrid.Children.Add(searchButton);
            filterButtonsGrid.Children.Add(clearButton);

            var filterButtons = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                Children =
                {
                    new BoxView { Style = GetResource<Style>("verticalLine") },
                    filterButtonsGrid
                }
            };
            Grid.SetRow(filterButtons, 1);
            filter.Children.Add(filterButtons);

            abs_layout.Children.Add(filter);

            Content = abs_layout;
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly with a null service provider to get the
            // translated text.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static T GetResource<T>(string key)
        {
            // Throws if the key is missing or its value is not a T.
            return (T)Application.Current.Resources[key];
        }
    }
}
