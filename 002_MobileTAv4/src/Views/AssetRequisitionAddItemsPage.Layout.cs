/*
 * Builds this page's whole interface in code as an AbsoluteLayout holding three full-size layers:
 * a semi-transparent loading overlay bound to IsLoading, the asset list with its search box and
 * Add button, and a filter panel of code, date and selector fields with Search and Clear buttons.
 * The list layer binds its visibility to IsFilter through the "boolInvert" converter and the
 * filter panel binds to IsFilter directly. Every value and command is bound by a property-path
 * string and resolved against the binding context the page inherits, which this code never sets.
 * Static helpers build the repeated filter pieces.
 */
using MobileTAv4.ViewModels;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using System.Timers;
using MobileTAv4.Resources;


namespace MobileTAv4.Views
{
    public partial class AssetRequisitionAddItemsPage : ContentPage
    {
        private AssetRequisitionAddItemsPage contentPage;
        private AbsoluteLayout abs_layout;
        private ContentView loading_layout;
        private ActivityIndicator loading;
        private Grid filter;

        /// <summary>
        /// Runs TranslateExtension by hand with a null service provider and casts its result, so
        /// keys resolve as they would in markup.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static Style GetStyle(string key)
        {
            // Looks the key up in the application-wide resources, so the style must be registered
            // before the page is built.
            return (Style)Application.Current.Resources[key];
        }

        private static Label CreateCaption(string key)
        {
            return new Label
            {
                Text = Translate(key),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
        }

        /// <summary>
        /// Zero padding with clipping lets the inner content set its own spacing while the rounded
        /// gray border trims it.
        /// </summary>
        private static Frame CreateFieldFrame()
        {
            return new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
        }

        /// <summary>
        /// The placeholder key is translated, while datePath and colorPath are binding paths for
        /// the nullable date and its text color.
        /// </summary>
        private static Frame CreateDateFrame(string placeHolderKey, string datePath, string colorPath)
        {
            var datePicker = new ClearableDatePicker();
            // On iOS the picker pushes its value only when the user finishes, not on every wheel
            // movement.
            datePicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            datePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            datePicker.DoneText = Translate("OK");
            datePicker.ClearText = Translate("Clear");
            datePicker.PlaceHolder = Translate(placeHolderKey);
            datePicker.SetBinding(ClearableDatePicker.NullableDateProperty, datePath);
            datePicker.SetBinding(DatePicker.TextColorProperty, colorPath);

            var holder = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                Content = datePicker
            };

            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(holder);

            var frame = CreateFieldFrame();
            frame.Content = row;
            return frame;
        }

        /// <summary>
        /// All six arguments are binding paths: tapping the text area runs the select command, and
        /// tapping the icon runs the separate toggle command.
        /// </summary>
        private static Frame CreateSelectorFrame(string selectCommand, string textPath, string textColorPath,
            string iconPath, string iconColorPath, string toggleCommand)
        {
            // The label ignores touches, so taps on it reach the surrounding holder that carries
            // the select gesture.
            var text = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = new Thickness(5),
                FontSize = 18
            };
            text.SetBinding(Label.TextProperty, textPath);
            text.SetBinding(Label.TextColorProperty, textColorPath);

            var selectTap = new TapGestureRecognizer();
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, selectCommand);

            var textHolder = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 10)
            };
            textHolder.GestureRecognizers.Add(selectTap);
            textHolder.Content = text;

            var icon = new IconImage();
            icon.SetBinding(IconImage.IconProperty, iconPath);
            icon.SetValue(IconImage.IconSizeProperty, 20d);
            icon.VerticalOptions = LayoutOptions.Center;
            icon.SetBinding(IconImage.IconColorProperty, iconColorPath);
            icon.Margin = new Thickness(0, 0, 15, 0);
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommand);
            icon.GestureRecognizers.Add(toggleTap);

            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(textHolder);
            row.Children.Add(icon);

            var frame = CreateFieldFrame();
            frame.Content = row;
            return frame;
        }

        /// <summary>
        /// Builds and binds the full tree, then assigns it as the page content in the last step.
        /// </summary>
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
            loading_layout = new ContentView { BackgroundColor = Color.FromHex("#80000000") };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(IsVisibleProperty, "IsLoading");

            loading = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40
            };
            loading.SetBinding(IsVisibleProperty, "IsLoading");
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
            listGrid.SetBinding(IsVisibleProperty, new Binding("IsFilter", converter: (IValueConverter)Application.Current.Resources["boolInvert"]));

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

            var header = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(header, 0);
            header.Children.Add(new ContentView { Padding = new Thickness(15, 10), Content = searchFrame });
            header.Children.Add(new BoxView { Style = GetStyle("verticalLine") });
            listGrid.Children.Add(header);

            var assetListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(assetListView, 1);
            assetListView.SetBinding(ListView.ItemsSourceProperty, "AssetList");
            assetListView.ItemAppearing += ListView_ItemAppearing;
            assetListView.ItemTemplate = loadDataTemplate();
            listGrid.Children.Add(assetListView);

            var bottomGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Style = GetStyle("btmGrid")
            };
            Grid.SetRow(bottomGrid, 2);
            var addButton = new Button
            {
                Text = Translate("Add"),
                Style = GetStyle("btnBlue")
            };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");
            bottomGrid.Children.Add(addButton);
            listGrid.Children.Add(bottomGrid);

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
            filter.SetBinding(IsVisibleProperty, "IsFilter");

            var filterFields = new StackLayout();

            filterFields.Children.Add(CreateCaption("AssetCode"));

            var assetCodeEntry = new BorderlessEntry
            {
                Placeholder = Translate("InputOrClickButton"),
                FontSize = 18
            };
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");
            var assetCodeHolder = new ContentView { Content = assetCodeEntry };
            Grid.SetRow(assetCodeHolder, 0);
            Grid.SetColumn(assetCodeHolder, 0);

            var qrTap = new TapGestureRecognizer();
            qrTap.SetBinding(TapGestureRecognizer.CommandProperty, "QRScanCommand");
            var qrIcon = new IconImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            qrIcon.SetValue(IconImage.IconProperty, "fas-qrcode");
            qrIcon.SetValue(IconImage.IconSizeProperty, 20d);
            qrIcon.SetValue(IconImage.IconColorProperty, Color.Gray);
            var qrHolder = new ContentView { Padding = new Thickness(10), Content = qrIcon };
            qrHolder.GestureRecognizers.Add(qrTap);
            Grid.SetRow(qrHolder, 0);
            Grid.SetColumn(qrHolder, 1);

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
            assetCodeGrid.Children.Add(qrHolder);

            filterFields.Children.Add(new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                IsClippedToBounds = true,
                Padding = new Thickness(5),
                Content = assetCodeGrid
            });

            filterFields.Children.Add(CreateCaption("ReceiveDate"));
            filterFields.Children.Add(CreateDateFrame("ReceiveDate", "ReceiveDateFrom", "ReceiveDateFromTextColor"));

            filterFields.Children.Add(CreateCaption("ToDate"));
            filterFields.Children.Add(CreateDateFrame("ToDate", "ReceiveDateTo", "ReceiveDateToTextColor"));

            filterFields.Children.Add(CreateCaption("AssetType"));
            filterFields.Children.Add(CreateSelectorFrame("AssetTypeSelectCommand", "AssetTypeText", "AssetTypeTextColor",
                "AssetTypeIcon", "AssetTypeIconColor", "AssetTypeToggleCommand"));

            filterFields.Children.Add(CreateCaption("AssetClass"));
            var assetClassFrame = CreateSelectorFrame("AssetClassSelectCommand", "AssetClassText", "AssetClassTextColor",
                "AssetClassIcon", "AssetClassIconColor", "AssetClassToggleCommand");
            assetClassFrame.SetBinding(BackgroundColorProperty, "AssetClassBackColor");
            filterFields.Children.Add(assetClassFrame);

            var filterContent = new Grid
            {
                Padding = new Thickness(15, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            Grid.SetRow(filterContent, 0);
            filterContent.Children.Add(new ScrollView { Content = filterFields });
            filter.Children.Add(filterContent);

            var filterFooter = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(filterFooter, 1);
            filterFooter.Children.Add(new BoxView { Style = GetStyle("verticalLine") });

            var filterButtons = new Grid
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
                Style = GetStyle("btmGrid")
            };

            var searchButton = new Button
            {
                Text = Translate("Search"),
                Style = GetStyle("btnBlue")
            };
            Grid.SetRow(searchButton, 0);
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            filterButtons.Children.Add(searchButton);

            var clearButton = new Button
            {
                Text = Translate("Clear"),
                Style = GetStyle("btnGray")
            };
            Grid.SetRow(clearButton, 0);
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            filterButtons.Children.Add(clearButton);

            filterFooter.Children.Add(filterButtons);
            filter.Children.Add(filterFooter);

            abs_layout.Children.Add(filter);

            Content = abs_layout;
        }
    }

}
