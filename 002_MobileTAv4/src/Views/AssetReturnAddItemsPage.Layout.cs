/*
 * Builds the page's whole visual tree in code rather than from markup: one full-size
 * AbsoluteLayout stacks a loading overlay, a searchable asset list with an Add button, and a
 * filter form with Search and Clear buttons. Every value and action is bound by path to the page's
 * BindingContext, so this code only arranges and wires elements and holds no page logic. The list
 * layer is shown through IsFilter passed through the boolInvert converter, and the filter layer
 * through IsFilter directly. Small static factories build the repeated pieces and read localized
 * text and shared styles, which must already be registered in Application.Current.Resources when
 * the page is built.
 */
namespace MobileTAv4.Views
{
    using MobileTAv4.Resources;
    using MobileTAv4.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using IosPicker = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker;
    using IosUpdateMode = Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode;

    public partial class AssetReturnAddItemsPage : ContentPage
    {
        /// <summary>
        /// Set to the page itself as the last step of InitializeComponent.
        /// </summary>
        private ContentPage contentPage;
        private AbsoluteLayout abs_layout;
        private ContentView loading_layout;
        private ActivityIndicator loading;
        /// <summary>
        /// Keeps the filter grid built by CreateFilterLayout after it is added to the page.
        /// </summary>
        private Grid filter;

        public AssetReturnAddItemsPage()
        {
            // Builds the layout in code; the private InitializeComponent below does all
            // construction.
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the page in a fixed order: toolbar filter button, the loading overlay with its
        /// spinner, the list layer, then the filter layer. Children added later to an
        /// AbsoluteLayout are drawn over earlier ones, so the order of the three Add calls sets how
        /// the layers stack. Content is assigned last, once the tree is complete.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, "PageTitle");

            var filterToolbarItem = new IconToolbarItem();
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            filterToolbarItem.Priority = 0;
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            this.ToolbarItems.Add(filterToolbarItem);

            this.abs_layout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            this.loading = new ActivityIndicator { IsRunning = true };
            this.loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            this.loading.HorizontalOptions = LayoutOptions.Center;
            this.loading.VerticalOptions = LayoutOptions.Center;
            this.loading.WidthRequest = 40;
            this.loading.HeightRequest = 40;

            this.loading_layout = new ContentView { BackgroundColor = new Color(0, 0, 0, 0.501960813999176) };
            AbsoluteLayout.SetLayoutFlags(this.loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this.loading_layout, new Rectangle(0, 0, 1, 1));
            this.loading_layout.SetBinding(VisualElement.IsVisibleProperty, "IsLoading");
            this.loading_layout.Content = this.loading;
            this.abs_layout.Children.Add(this.loading_layout);

            this.abs_layout.Children.Add(this.CreateListLayout());

            this.filter = this.CreateFilterLayout();
            this.abs_layout.Children.Add(this.filter);

            this.contentPage = this;
            this.Content = this.abs_layout;
        }

        /// <summary>
        /// Row heights are Auto, Star, Auto, so the search bar and the button bar take their
        /// natural height and the list gets all remaining space.
        /// </summary>
        private Grid CreateListLayout()
        {
            var listLayout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            // The All flag makes the bounds (0, 0, 1, 1) proportional, so this grid always covers
            // the whole AbsoluteLayout, just like the overlay and the filter layer.
            AbsoluteLayout.SetLayoutFlags(listLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listLayout, new Rectangle(0, 0, 1, 1));
            // The cast throws if the boolInvert resource is not an IValueConverter.
            listLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter", converter: (IValueConverter)FindResource("boolInvert")));

            var searchEntry = new BorderlessEntry();
            // Entry.Text binds two-way by default, so each keystroke updates FilterText.
            searchEntry.SetBinding(Entry.TextProperty, "FilterText");
            searchEntry.Placeholder = Translate("InputForSearch");
            searchEntry.PlaceholderColor = Color.Gray;
            searchEntry.FontSize = 18;

            var searchBar = new StackLayout
            {
                BackgroundColor = Color.WhiteSmoke,
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(searchBar, 0);
            searchBar.Children.Add(new ContentView
            {
                Padding = new Thickness(15, 10),
                Content = CreateFieldFrame(new Thickness(0), new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 2),
                    Content = searchEntry
                })
            });
            // A thin styled BoxView separates the search bar from the list.
            searchBar.Children.Add(new BoxView { Style = (Style)FindResource("verticalLine") });
            listLayout.Children.Add(searchBar);

            // HasUnevenRows lets each cell take the height its template needs, not one fixed row
            // height.
            var assetListView = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(assetListView, 1);
            assetListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "AssetList");
            // ListView_ItemAppearing on this page receives each item as its row comes into view.
            assetListView.ItemAppearing += this.ListView_ItemAppearing;
            assetListView.ItemTemplate = CreateAssetItemTemplate();
            listLayout.Children.Add(assetListView);

            // A single Star column lets the Add button span the whole bar.
            var bottomGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                Style = (Style)FindResource("btmGrid")
            };
            Grid.SetRow(bottomGrid, 2);

            var addButton = new Button
            {
                Text = Translate("Add"),
                Style = (Style)FindResource("btnBlue")
            };
            addButton.SetBinding(Button.CommandProperty, "AddCommand");
            bottomGrid.Children.Add(addButton);
            listLayout.Children.Add(bottomGrid);

            return listLayout;
        }

        private Grid CreateFilterLayout()
        {
            var filterLayout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 10
            };
            AbsoluteLayout.SetLayoutFlags(filterLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filterLayout, new Rectangle(0, 0, 1, 1));
            filterLayout.SetBinding(VisualElement.IsVisibleProperty, "IsFilter");

            var fieldsGrid = new Grid
            {
                Padding = new Thickness(15, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } }
            };
            Grid.SetRow(fieldsGrid, 0);

            var fields = new StackLayout();

            // Asset code, typed or scanned
            fields.Children.Add(CreateCaption("AssetCode"));

            var assetCodeEntry = new BorderlessEntry { Placeholder = Translate("InputOrClickButton") };
            // Typed text flows two-way into AssetCode; the QR icon beside it runs QRScanCommand.
            assetCodeEntry.SetBinding(Entry.TextProperty, "AssetCode");
            assetCodeEntry.FontSize = 18;

            var assetCodeView = new ContentView { Content = assetCodeEntry };
            Grid.SetRow(assetCodeView, 0);
            Grid.SetColumn(assetCodeView, 0);

            // The padding of 10 around a 20-unit icon gives a tap target of about 40 units.
            var qrScanView = new ContentView { Padding = new Thickness(10) };
            Grid.SetRow(qrScanView, 0);
            Grid.SetColumn(qrScanView, 1);
            qrScanView.GestureRecognizers.Add(CreateTap("QRScanCommand"));
            var qrIcon = new IconImage();
            qrIcon.SetValue(IconImage.IconProperty, "fas-qrcode");
            qrIcon.SetValue(IconImage.IconSizeProperty, 20d);
            qrIcon.HorizontalOptions = LayoutOptions.Center;
            qrIcon.VerticalOptions = LayoutOptions.Center;
            qrIcon.SetValue(IconImage.IconColorProperty, Color.Gray);
            qrScanView.Content = qrIcon;

            // The Star column gives the entry all width left after the Auto column sizes to the
            // icon.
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
            assetCodeGrid.Children.Add(assetCodeView);
            assetCodeGrid.Children.Add(qrScanView);
            fields.Children.Add(CreateFieldFrame(new Thickness(5), assetCodeGrid));

            // Receive date range
            fields.Children.Add(CreateCaption("ReceiveDate"));
            // The same key, ReceiveDate, serves as both the caption and the picker placeholder;
            // the picked value binds to ReceiveDateFrom.
            fields.Children.Add(CreateFieldFrame(new Thickness(0), CreateDateRow(CreateDatePicker("ReceiveDate", "ReceiveDateFrom", "ReceiveDateFromTextColor"))));

            fields.Children.Add(CreateCaption("ToDate"));
            // The upper bound of the range binds to ReceiveDateTo, with its own text color path.
            fields.Children.Add(CreateFieldFrame(new Thickness(0), CreateDateRow(CreateDatePicker("ToDate", "ReceiveDateTo", "ReceiveDateToTextColor"))));

            // Asset type
            fields.Children.Add(CreateCaption("AssetType"));
            fields.Children.Add(CreateFieldFrame(new Thickness(0), CreateSelector(
                "AssetTypeSelectCommand", "AssetTypeText", "AssetTypeTextColor",
                "AssetTypeIcon", "AssetTypeIconColor", "AssetTypeToggleCommand")));

            // Asset class
            fields.Children.Add(CreateCaption("AssetClass"));
            var assetClassFrame = CreateFieldFrame(new Thickness(0), CreateSelector(
                "AssetClassSelectCommand", "AssetClassText", "AssetClassTextColor",
                "AssetClassIcon", "AssetClassIconColor", "AssetClassToggleCommand"));
            // Only the asset class frame binds its background color; the asset type frame keeps
            // the default.
            assetClassFrame.SetBinding(VisualElement.BackgroundColorProperty, "AssetClassBackColor");
            fields.Children.Add(assetClassFrame);

            // The ScrollView lets the fields scroll when they are taller than the Star row left
            // above the buttons.
            fieldsGrid.Children.Add(new ScrollView { Content = fields });
            filterLayout.Children.Add(fieldsGrid);

            var bottomBar = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(bottomBar, 1);
            bottomBar.Children.Add(new BoxView { Style = (Style)FindResource("verticalLine") });

            // Two Star columns split the bar evenly, Search on the left and Clear on the right.
            var buttonGrid = new Grid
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
                Style = (Style)FindResource("btmGrid")
            };

            var searchButton = new Button
            {
                Text = Translate("Search"),
                Style = (Style)FindResource("btnBlue")
            };
            Grid.SetRow(searchButton, 0);
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            buttonGrid.Children.Add(searchButton);

            var clearButton = new Button
            {
                Text = Translate("Clear"),
                Style = (Style)FindResource("btnGray")
            };
            Grid.SetRow(clearButton, 0);
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            buttonGrid.Children.Add(clearButton);

            bottomBar.Children.Add(buttonGrid);
            filterLayout.Children.Add(bottomBar);

            return filterLayout;
        }

        /// <summary>
        /// Builds a two-part selector row: a tap on the text area runs the select command, and a
        /// tap on the trailing icon runs the separate toggle command. For the asset type row,
        /// tapping the label runs AssetTypeSelectCommand and tapping the icon runs
        /// AssetTypeToggleCommand. Text, colors and the icon glyph are all bound, so the bound
        /// object controls how the row looks.
        /// </summary>
        private static StackLayout CreateSelector(string selectCommandPath, string textPath, string textColorPath, string iconPath, string iconColorPath, string toggleCommandPath)
        {
            var selectView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5, 10)
            };
            selectView.GestureRecognizers.Add(CreateTap(selectCommandPath));

            // InputTransparent lets taps pass through the label to the recognizer on selectView.
            var selectLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = new Thickness(5)
            };
            selectLabel.SetBinding(Label.TextProperty, textPath);
            selectLabel.FontSize = 18;
            selectLabel.SetBinding(Label.TextColorProperty, textColorPath);
            selectView.Content = selectLabel;

            var toggleIcon = new IconImage();
            toggleIcon.SetBinding(IconImage.IconProperty, iconPath);
            toggleIcon.SetValue(IconImage.IconSizeProperty, 20d);
            toggleIcon.VerticalOptions = LayoutOptions.Center;
            toggleIcon.SetBinding(IconImage.IconColorProperty, iconColorPath);
            // The right margin of 15 keeps the icon clear of the frame's rounded edge.
            toggleIcon.Margin = new Thickness(0, 0, 15, 0);
            toggleIcon.GestureRecognizers.Add(CreateTap(toggleCommandPath));

            var selector = new StackLayout { Orientation = StackOrientation.Horizontal };
            selector.Children.Add(selectView);
            selector.Children.Add(toggleIcon);
            return selector;
        }

        /// <summary>
        /// Wraps the picker in a padded ContentView that fills the row width.
        /// </summary>
        private static StackLayout CreateDateRow(ClearableDatePicker picker)
        {
            var dateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            dateRow.Children.Add(new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5),
                Content = picker
            });
            return dateRow;
        }

        /// <summary>
        /// Shared setup for both date pickers: localized button texts and placeholder, a borderless
        /// look, and bindings for the nullable date and its text color.
        /// </summary>
        private static ClearableDatePicker CreateDatePicker(string placeHolderKey, string datePath, string textColorPath)
        {
            var picker = new ClearableDatePicker();
            // On iOS, WhenFinished commits the date only when the user finishes with the picker,
            // not on every wheel movement, so the bound date changes once per pick.
            picker.SetValue(IosPicker.UpdateModeProperty, IosUpdateMode.WhenFinished);
            picker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            picker.DoneText = Translate("OK");
            picker.ClearText = Translate("Clear");
            picker.PlaceHolder = Translate(placeHolderKey);
            // The date binds through NullableDate rather than Date, so the bound property can hold
            // no date.
            picker.SetBinding(ClearableDatePicker.NullableDateProperty, datePath);
            picker.SetBinding(DatePicker.TextColorProperty, textColorPath);
            return picker;
        }

        /// <summary>
        /// IsClippedToBounds keeps the content inside the 10-unit rounded corners; the caller picks
        /// the padding, 0 or 5 in this file.
        /// </summary>
        private static Frame CreateFieldFrame(Thickness padding, View content)
        {
            return new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = padding,
                IsClippedToBounds = true,
                Content = content
            };
        }

        private static Label CreateCaption(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
        }

        /// <summary>
        /// The command path is resolved against the binding context the recognizer takes from the
        /// element it is attached to, which here is the page's context.
        /// </summary>
        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static string Translate(string key)
        {
            // ProvideValue is called with a null service provider; a result that is not a string
            // makes the cast throw.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static object FindResource(string key)
        {
            // Needs a running Application; a key missing from the merged dictionaries makes the
            // ResourceDictionary indexer throw KeyNotFoundException.
            return Application.Current.Resources[key];
        }
    }
}
