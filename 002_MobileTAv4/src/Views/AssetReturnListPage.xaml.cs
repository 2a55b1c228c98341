/*
 * Builds the asset return list screen entirely in code as one AbsoluteLayout whose three children
 * each fill the whole page: a scrolling list of returns, a filter panel and a semi-transparent
 * loading overlay. The bound IsFilter value switches between the list and the filter panel, and
 * IsLoading shows the overlay. The constructor needs the fields that InitializeComponent sets, so
 * that call comes first. Small static factories build the translated labels, framed rows,
 * clearable date pickers and tappable selector rows for the filter panel.
 */
using System.Collections.Generic;
using System.Linq;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOS = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnListPage : ContentPage
    {
        AssetReturnListPage contentPage;
        AbsoluteLayout absLayout;
        ContentView loading_layout;
        Grid filter;
        ContentView documentDateFilter;
        ContentView documentDateToFilter;

        /// <summary>
        /// Builds the asset return list screen entirely in code; the view model supplies every
        /// bound path and command. readOnly: the user sees only their own returns and cannot add
        /// one.
        /// </summary>
        public AssetReturnListPage(bool readOnly = false)
        {
            // This is the local InitializeComponent below; it assigns absLayout, filter and
            // loading_layout, which the next lines use.
            InitializeComponent();

            var vm = new AssetReturnListPageViewModel(readOnly);
            // Pages raised by the view model go onto this page's navigation stack, and the push is
            // not awaited.
            vm.OnPushPage += (sender, page) => Navigation.PushAsync(page);
            // The filter goes above the list and the loading overlay above both.
            absLayout.RaiseChild(filter);
            absLayout.RaiseChild(loading_layout);

            this.BindingContext = vm;
        }

        /// <summary>
        /// Children are added in the order overlay, list, filter, so without the constructor's
        /// RaiseChild calls the overlay would sit beneath the list and the filter.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            this.SetBinding(TitleProperty, "PageTitle");

            var boolInvert = (IValueConverter)Application.Current.Resources["boolInvert"];

            // Toolbar
            var filterToolbarItem = new IconToolbarItem { Priority = 0 };
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, "FilterToggleCommand");
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterToolbarItem);

            var addToolbarItem = new IconToolbarItem { Priority = 0 };
            addToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
            addToolbarItem.SetBinding(MenuItem.CommandProperty, "AddAssetReturnCommand");
            addToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            addToolbarItem.SetBinding(IconToolbarItem.IsVisibleProperty, new Binding("ReadOnly", converter: boolInvert));
            ToolbarItems.Add(addToolbarItem);

            absLayout = new AbsoluteLayout();

            // Loading overlay
            loading_layout = new ContentView { BackgroundColor = Color.FromHex("#80000000") };
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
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

            // Asset return list
            var listLayout = new StackLayout { Padding = 0, Spacing = 0 };
            listLayout.SetBinding(BindableLayout.ItemsSourceProperty, "AssetReturnLists");
            BindableLayout.SetItemTemplate(listLayout, CreateAssetReturnItemTemplate());

            var listScrollView = new ScrollView { Padding = 0, Content = listLayout };
            AbsoluteLayout.SetLayoutFlags(listScrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listScrollView, new Rectangle(0, 0, 1, 1));
            listScrollView.SetBinding(IsVisibleProperty, new Binding("IsFilter", converter: boolInvert));
            absLayout.Children.Add(listScrollView);

            // Filter panel
            filter = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            filter.SetBinding(IsVisibleProperty, "IsFilter");
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, 1));

            var filterFields = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            filterFields.Children.Add(CreateHeaderLabel("DocumentCode"));
            var documentCodeEntry = new BorderlessEntry
            {
                Placeholder = Translate("DocumentCode"),
                PlaceholderColor = Color.Gray,
                TextColor = Color.Black,
                FontSize = 18
            };
            documentCodeEntry.SetBinding(Entry.TextProperty, "DocumentCodeFilter");
            filterFields.Children.Add(CreateFieldFrame(new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 5,
                Content = documentCodeEntry
            }));

            filterFields.Children.Add(CreateHeaderLabel("DocumentDate"));
            documentDateFilter = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 5,
                Content = CreateDatePicker("DocumentDate", "DocumentDateFilter", "DocumentDateFilterTextColor")
            };
            filterFields.Children.Add(CreateFieldFrame(documentDateFilter));

            filterFields.Children.Add(CreateHeaderLabel("To"));
            documentDateToFilter = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 5,
                Content = CreateDatePicker("To", "DocumentDateToFilter", "DocumentDateToFilterTextColor")
            };
            filterFields.Children.Add(CreateFieldFrame(documentDateToFilter));

            filterFields.Children.Add(CreateHeaderLabel("MinozoOrg"));
            filterFields.Children.Add(CreateSelectorFrame("OrganizationListPageCommand", "OrganizationText", "OrganizationTextColor",
                "OrganizationIcon", "OrganizationIconColor", "OrganizationToggleCommand"));

            filterFields.Children.Add(CreateHeaderLabel("Status"));
            filterFields.Children.Add(CreateSelectorFrame("StatusListPageCommand", "StatusText", "StatusTextColor",
                "StatusIcon", "StatusIconColor", "StatusToggleCommand"));

            var filterScrollView = new ScrollView { Content = filterFields };
            Grid.SetRow(filterScrollView, 0);
            filter.Children.Add(filterScrollView);

            // Buttons
            var buttonGrid = new Grid
            {
                Style = (Style)Application.Current.Resources["btmGrid"],
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 10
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
            // Runs TranslateExtension directly with no service provider and casts its result to
            // the display string for the given key.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static Label CreateHeaderLabel(string key)
        {
            return new Label
            {
                Text = Translate(key),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
        }

        /// <summary>
        /// Lays the given views left to right inside a rounded, gray-bordered frame; clipping keeps
        /// the children within the rounded corners.
        /// </summary>
        private static Frame CreateFieldFrame(params View[] fields)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var field in fields)
            {
                row.Children.Add(field);
            }

            return new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = 0,
                Padding = 0,
                IsClippedToBounds = true,
                Content = row
            };
        }

        private static ClearableDatePicker CreateDatePicker(string placeHolderKey, string datePath, string textColorPath)
        {
            var picker = new ClearableDatePicker();
            // On iOS the bound date updates only when the picker is dismissed, not while the wheel
            // is still moving.
            picker.SetValue(iOS.Picker.UpdateModeProperty, iOS.UpdateMode.WhenFinished);
            picker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            picker.DoneText = Translate("OK");
            picker.ClearText = Translate("Clear");
            picker.PlaceHolder = Translate(placeHolderKey);
            // The nullable date lets a filter date be cleared rather than forced to a value.
            picker.SetBinding(ClearableDatePicker.NullableDateProperty, datePath);
            picker.SetBinding(DatePicker.TextColorProperty, textColorPath);
            return picker;
        }

        /// <summary>
        /// Builds a two-target row: a tap on the text area runs the list command and a tap on the
        /// icon runs the toggle command.
        /// </summary>
        private static Frame CreateSelectorFrame(string listCommandPath, string textPath, string textColorPath,
            string iconPath, string iconColorPath, string toggleCommandPath)
        {
            // The label is input-transparent so that taps on the text reach the recognizer on the
            // ContentView around it.
            var selectorLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = 5,
                FontSize = 18
            };
            selectorLabel.SetBinding(Label.TextProperty, textPath);
            selectorLabel.SetBinding(Label.TextColorProperty, textColorPath);

            var selectorView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = new Thickness(5, 10),
                Content = selectorLabel
            };
            var listTap = new TapGestureRecognizer();
            listTap.SetBinding(TapGestureRecognizer.CommandProperty, listCommandPath);
            selectorView.GestureRecognizers.Add(listTap);

            var selectorIcon = new IconImage
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 15, 0)
            };
            selectorIcon.SetBinding(IconImage.IconProperty, iconPath);
            selectorIcon.SetValue(IconImage.IconSizeProperty, 20d);
            selectorIcon.SetBinding(IconImage.IconColorProperty, iconColorPath);
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommandPath);
            selectorIcon.GestureRecognizers.Add(toggleTap);

            return CreateFieldFrame(selectorView, selectorIcon);
        }
    }
}
