/*
 * Builds the asset write-off list page entirely in code, binding every dynamic value by path to
 * the page's BindingContext. InitializeComponent stacks three full-size layers in one
 * AbsoluteLayout: a loading overlay bound to IsLoading, a scrolling list of AssetWriteOffList
 * items, and a filter form, with the list and form both tied to IsFilter. The static helpers build
 * the repeated label, frame, entry, date-picker and selector pieces of that form, and each wires
 * its own bindings from the path strings passed in. Toolbar items bind to commands that toggle the
 * filter and add a write-off.
 */
using CloudTAAPIv4;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffListPage : ContentPage
    {
        /// <summary>
        /// All of these fields are assigned only in InitializeComponent, and contentPage just holds
        /// this page.
        /// </summary>
        private ContentPage contentPage;
        private AbsoluteLayout absLayout;
        private ContentView loading_layout;
        private Grid filter;
        private ContentView documentDateFilter;
        private ContentView documentDateToFilter;

        /// <summary>
        /// Builds the view tree and assigns Content once. The list binds IsVisible to IsFilter
        /// through the boolInvert resource converter, while the filter grid binds it directly. The
        /// filter grid puts its scroll view in the star row and the Search and Clear buttons in the
        /// Auto row, so the buttons stay at the bottom while the fields scroll.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(TitleProperty, "PageTitle");

            var filterToolbarItem = new IconToolbarItem { Priority = 0 };
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterToolbarItem);

            var addToolbarItem = new IconToolbarItem { Priority = 0 };
            addToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
            addToolbarItem.SetBinding(MenuItem.CommandProperty, "AddAssetWriteOffCommand");
            addToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(addToolbarItem);

            absLayout = new AbsoluteLayout();

            loading_layout = new ContentView { BackgroundColor = new Color(0d, 0d, 0d, 0.501960813999176) };
            SetFullBounds(loading_layout);
            loading_layout.SetBinding(IsVisibleProperty, "IsLoading");
            var loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(IsVisibleProperty, "IsLoading");
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            loading_layout.Content = loadingIndicator;
            absLayout.Children.Add(loading_layout);

            var listScrollView = new ScrollView { Padding = new Thickness(0d) };
            SetFullBounds(listScrollView);
            listScrollView.SetBinding(IsVisibleProperty, new Binding("IsFilter", converter: (IValueConverter)Application.Current.Resources["boolInvert"]));
            var listLayout = new StackLayout { Padding = new Thickness(0d), Spacing = 0d };
            listLayout.SetBinding(BindableLayout.ItemsSourceProperty, "AssetWriteOffList");
            BindableLayout.SetItemTemplate(listLayout, CreateWriteOffItemTemplate());
            listScrollView.Content = listLayout;
            absLayout.Children.Add(listScrollView);

            filter = new Grid
            {
                RowSpacing = 0d,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            filter.SetBinding(IsVisibleProperty, "IsFilter");
            SetFullBounds(filter);

            var filterScrollView = new ScrollView();
            Grid.SetRow(filterScrollView, 0);
            var filterLayout = new StackLayout
            {
                Padding = new Thickness(15d, 12d),
                Spacing = 5d,
                Orientation = StackOrientation.Vertical
            };

            filterLayout.Children.Add(CreateFilterLabel("BudgetYear"));
            var budgetYearEntry = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18d,
                Keyboard = Keyboard.Numeric,
                Placeholder = Translate("BudgetYear"),
                TextColor = Color.Black
            };
            budgetYearEntry.SetBinding(Entry.TextProperty, "BudgetYearText");
            filterLayout.Children.Add(CreateFilterFrame(CreateEntryGrid(budgetYearEntry)));

            filterLayout.Children.Add(CreateFilterLabel("WriteOffCode"));
            var codeEntry = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18d,
                Keyboard = Keyboard.Default,
                Placeholder = Translate("WriteOffCode"),
                TextColor = Color.Black
            };
            codeEntry.SetBinding(Entry.TextProperty, "Code");
            filterLayout.Children.Add(CreateFilterFrame(CreateEntryGrid(codeEntry)));

            filterLayout.Children.Add(CreateFilterLabel("WriteOffDate"));
            documentDateFilter = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0d),
                Padding = new Thickness(5d),
                Content = CreateDatePicker("WriteOffDate", "WriteOffFromDate", "WriteOffFromDateColor")
            };
            var fromDateLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            fromDateLayout.Children.Add(documentDateFilter);
            filterLayout.Children.Add(CreateFilterFrame(fromDateLayout));

            filterLayout.Children.Add(CreateFilterLabel("To"));
            documentDateToFilter = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0d),
                Padding = new Thickness(5d),
                Content = CreateDatePicker("To", "WriteOffToDate", "WriteOffToDateColor")
            };
            var toDateLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            toDateLayout.Children.Add(documentDateToFilter);
            filterLayout.Children.Add(CreateFilterFrame(toDateLayout));

            filterLayout.Children.Add(CreateFilterLabel("Type"));
            filterLayout.Children.Add(CreateFilterFrame(CreateSelector("TypeSelectCommand", "TypeText", "TypeTextColor", "TypeIcon", "TypeIconColor", "TypeToggleCommand")));

            filterLayout.Children.Add(CreateFilterLabel("Status"));
            filterLayout.Children.Add(CreateFilterFrame(CreateSelector("StatusSelectCommand", "StatusText", "StatusTextColor", "StatusIcon", "StatusIconColor", "StatusToggleCommand")));

            filterScrollView.Content = filterLayout;
            filter.Children.Add(filterScrollView);

            var buttonGrid = new Grid
            {
                Style = (Style)Application.Current.Resources["btmGrid"],
                ColumnSpacing = 10d,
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
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
            buttonGrid.Children.Add(searchButton);

            var clearButton = new Button
            {
                Style = (Style)Application.Current.Resources["btnGray"],
                Text = Translate("Clear")
            };
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, "ClearCommand");
            buttonGrid.Children.Add(clearButton);

            filter.Children.Add(buttonGrid);
            absLayout.Children.Add(filter);

            Content = absLayout;
        }

        private static string Translate(string key)
        {
            // Gets the localized text by calling TranslateExtension as a markup extension with no
            // service provider, then casts the result to string.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static void SetFullBounds(View view)
        {
            // With AbsoluteLayoutFlags.All every bound value is proportional, so the rectangle (0,
            // 0, 1, 1) places the view at the top-left and sizes it to 100% of the layout's width
            // and height.
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0d, 0d, 1d, 1d));
        }

        private static Label CreateFilterLabel(string key)
        {
            return new Label
            {
                Text = Translate(key),
                FontSize = 18d,
                FontAttributes = FontAttributes.Bold
            };
        }

        private static Frame CreateFilterFrame(View content)
        {
            // Uses a rounded gray border with zero padding; IsClippedToBounds keeps the child
            // inside the rounded corners.
            return new Frame
            {
                CornerRadius = 10f,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                IsClippedToBounds = true,
                Content = content
            };
        }

        private static Grid CreateEntryGrid(BorderlessEntry entry)
        {
            var grid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            // The 5-unit padding matches the date-picker wrappers, so entries and pickers line up
            // inside their frames.
            grid.Children.Add(new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0d),
                Padding = new Thickness(5d),
                Content = entry
            });
            return grid;
        }

        private static ClearableDatePicker CreateDatePicker(string placeHolderKey, string datePath, string colorPath)
        {
            var datePicker = new ClearableDatePicker();
            // On iOS, WhenFinished pushes the picked date to the bound property only when the
            // picker is dismissed, not on every wheel change.
            datePicker.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            datePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            datePicker.DoneText = Translate("OK");
            datePicker.ClearText = Translate("Clear");
            datePicker.PlaceHolder = Translate(placeHolderKey);
            // Binds NullableDate rather than Date, so the bound path receives the picker's
            // nullable value.
            datePicker.SetBinding(ClearableDatePicker.NullableDateProperty, datePath);
            datePicker.SetBinding(DatePicker.TextColorProperty, colorPath);
            return datePicker;
        }

        private static StackLayout CreateSelector(string selectCommandPath, string textPath, string textColorPath, string iconPath, string iconColorPath, string toggleCommandPath)
        {
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var textView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0d),
                Padding = new Thickness(5d, 10d)
            };
            var selectTap = new TapGestureRecognizer();
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, selectCommandPath);
            textView.GestureRecognizers.Add(selectTap);

            // InputTransparent lets taps on the text fall through to textView's recognizer, which
            // runs the select command.
            var textLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = new Thickness(5d),
                FontSize = 18d
            };
            textLabel.SetBinding(Label.TextProperty, textPath);
            textLabel.SetBinding(Label.TextColorProperty, textColorPath);
            textView.Content = textLabel;
            layout.Children.Add(textView);

            var icon = new IconImage
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 15d, 0d)
            };
            icon.SetBinding(IconImage.IconProperty, iconPath);
            icon.SetValue(IconImage.IconSizeProperty, 20d);
            icon.SetBinding(IconImage.IconColorProperty, iconColorPath);
            // The icon has its own recognizer bound to a separate toggle command, so tapping the
            // icon and tapping the text run different commands.
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommandPath);
            icon.GestureRecognizers.Add(toggleTap);
            layout.Children.Add(icon);

            return layout;
        }
    }
}
