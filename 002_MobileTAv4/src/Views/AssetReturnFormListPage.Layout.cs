/*
 * Builds the asset return form list page in code, with every text, command, colour and visibility
 * bound by path to the page's binding context. The toolbar holds a filter toggle and an add
 * button, and the add button is hidden when ReadOnly is true. Three full-page children share one
 * AbsoluteLayout: a loading overlay shown while IsLoading, the scrolling list of forms, and the
 * filter panel. IsFilter shows either the list or the filter panel, never both. Helpers build
 * captions, rounded frames, selector rows and date rows for the panel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Resources;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views
{
    public partial class AssetReturnFormListPage : ContentPage
    {
        public AssetReturnFormListPage()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var boolInvert = (IValueConverter)Application.Current.Resources["boolInvert"];

            contentPage = this;
            this.SetBinding(TitleProperty, "PageTitle");

            var filterItem = new IconToolbarItem { Priority = 0 };
            filterItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            filterItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterItem);

            var addItem = new IconToolbarItem { Priority = 0 };
            addItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
            addItem.SetBinding(MenuItem.CommandProperty, "AddAssetReturnFormCommand");
            addItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            addItem.SetBinding(IconToolbarItem.IsVisibleProperty, new Binding("ReadOnly", converter: boolInvert));
            ToolbarItems.Add(addItem);

            absLayout = new AbsoluteLayout();

            var indicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            indicator.SetBinding(IsVisibleProperty, "IsLoading");
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");

            loading_layout = new ContentView
            {
                BackgroundColor = new Color(0, 0, 0, 0.501960813999176),
                Content = indicator
            };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.SetBinding(IsVisibleProperty, "IsLoading");
            absLayout.Children.Add(loading_layout);

            var listScroll = new ScrollView { Padding = 0 };
            AbsoluteLayout.SetLayoutFlags(listScroll, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listScroll, new Rectangle(0, 0, 1, 1));
            listScroll.SetBinding(IsVisibleProperty, new Binding("IsFilter", converter: boolInvert));

            var listLayout = new StackLayout { Padding = 0, Spacing = 0 };
            listLayout.SetBinding(BindableLayout.ItemsSourceProperty, "AssetReturnFormLists");
            BindableLayout.SetItemTemplate(listLayout, new DataTemplate(LoadAssetReturnFormTemplate));
            listScroll.Content = listLayout;
            absLayout.Children.Add(listScroll);

            filter = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            filter.SetBinding(IsVisibleProperty, "IsFilter");
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, 1));

            var statusFrame = CreateSelector("Status");
            statusFrame.SetBinding(BackgroundColorProperty, "StatusBackColor");

            var filterFields = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Spacing = 5,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    CreateCaption("TransferType_Return"),
                    CreateSelector("TransferType"),
                    CreateCaption("Status"),
                    statusFrame,
                    CreateCaption("SourceOrganization_ReturnForm"),
                    CreateSelector("SourceOrganization"),
                    CreateCaption("TargetOrganization_ReturnForm"),
                    CreateSelector("TargetOrganization"),
                    CreateCaption("TransferDate_Return"),
                    CreateDateFilter("TransferDate_Return", "TransferDateFromFilter"),
                    CreateCaption("TransferDateTo"),
                    CreateDateFilter("TransferDateTo", "TransferDateToFilter")
                }
            };
            var filterScroll = new ScrollView { Content = filterFields };
            Grid.SetRow(filterScroll, 0);
            filter.Children.Add(filterScroll);

            var buttonGrid = new Grid
            {
                Style = (Style)Application.Current.Resources["btmGrid"],
                ColumnSpacing = 10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            Grid.SetRow(buttonGrid, 1);

            var searchButton = new Button
            {
                Style = (Style)Application.Current.Resources["btnBlue"],
                Text = Translate("Search")
            };
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            Grid.SetColumn(searchButton, 0);
            buttonGrid.Children.Add(searchButton);

            var clearButton = new Button
            {
                Style = (Style)Application.Current.Resources["btnGray"],
                Text = Translate("Clear")
            };
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            Grid.SetColumn(clearButton, 1);
            buttonGrid.Children.Add(clearButton);

            filter.Children.Add(buttonGrid);
            absLayout.Children.Add(filter);

            Content = absLayout;
        }

        private static string Translate(string key)
        {
            // Calls ProvideValue directly with no service provider, so each text is resolved once
            // when the page is built.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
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

        private static Frame CreateFrame(View content)
        {
            // IsClippedToBounds keeps the row's content inside the 10-unit rounded corners.
            return new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = 0,
                Padding = 0,
                IsClippedToBounds = true,
                Content = content
            };
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        private static Frame CreateSelector(string name)
        {
            // InputTransparent lets taps on the label reach the tap recognizer on its surrounding
            // ContentView.
            var text = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = 5,
                FontSize = 18
            };
            // All paths come from one prefix: for "Status" the row binds StatusText,
            // StatusTextColor, StatusIcon and StatusIconColor, tapping the text runs
            // StatusListPageCommand, and tapping the icon runs StatusToggleCommand.
            text.SetBinding(Label.TextProperty, name + "Text");
            text.SetBinding(Label.TextColorProperty, name + "TextColor");

            var textView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = new Thickness(5, 10),
                Content = text
            };
            textView.GestureRecognizers.Add(CreateTap(name + "ListPageCommand"));

            var icon = new IconImage
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 15, 0)
            };
            icon.SetBinding(IconImage.IconProperty, name + "Icon");
            icon.SetValue(IconImage.IconSizeProperty, 20d);
            icon.SetBinding(IconImage.IconColorProperty, name + "IconColor");
            icon.GestureRecognizers.Add(CreateTap(name + "ToggleCommand"));

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { textView, icon }
            };
            return CreateFrame(row);
        }

        private static Frame CreateDateFilter(string placeHolderKey, string datePath)
        {
            var picker = new ClearableDatePicker
            {
                DoneText = Translate("OK"),
                ClearText = Translate("Clear"),
                PlaceHolder = Translate(placeHolderKey)
            };
            // With WhenFinished, iOS writes the date only when the picker is dismissed, not while
            // the wheel moves.
            picker.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            picker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            picker.SetBinding(ClearableDatePicker.NullableDateProperty, datePath);
            // The colour path adds a suffix to the date path, so "TransferDateToFilter" takes its
            // colour from TransferDateToFilterTextColor.
            picker.SetBinding(DatePicker.TextColorProperty, datePath + "TextColor");

            var pickerView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 5,
                Content = picker
            };

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { pickerView }
            };
            return CreateFrame(row);
        }
    }
}
