/*
 * Builds the page's whole visual tree in code, not XAML, and binds each element by path to
 * properties and commands on the page's BindingContext. Three full-size layers share one
 * AbsoluteLayout: a loading overlay shown by IsLoading, the form list shown when IsFilter is
 * false, and the filter form shown when it is true. Static helpers build the translated labels,
 * rounded field frames, date pickers and tap-driven selector rows. Styles and the boolInvert
 * converter are read from application resources while the page is built, so those keys must
 * already be registered.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views
{
    public partial class AssetMaintenanceFormListPage : ContentPage
    {
        private AssetMaintenanceFormListPage contentPage;
        private AbsoluteLayout absLayout;
        private ContentView loading_layout;
        private Grid filter;

        public AssetMaintenanceFormListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once from the constructor and ends by assigning Content, so the page shows nothing
        /// until every layer has been added.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            SetBinding(Page.TitleProperty, new Binding("PageTitle"));

            var filterToolbarItem = new IconToolbarItem();
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("FilterToggleCommand"));
            filterToolbarItem.Priority = 0;
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterToolbarItem);

            var addToolbarItem = new IconToolbarItem();
            addToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
            addToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("AddAssetMaintenanceFormCommand"));
            addToolbarItem.Priority = 0;
            addToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            addToolbarItem.SetBinding(IconToolbarItem.IsVisibleProperty, new Binding("ReadOnly", converter: GetResource<IValueConverter>("boolInvert")));
            ToolbarItems.Add(addToolbarItem);

            absLayout = new AbsoluteLayout();

            loading_layout = new ContentView();
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            loading_layout.BackgroundColor = Color.FromRgba(0, 0, 0, 128);
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
            loadingIndicator.HorizontalOptions = LayoutOptions.Center;
            loadingIndicator.VerticalOptions = LayoutOptions.Center;
            loading_layout.Content = loadingIndicator;
            absLayout.Children.Add(loading_layout);

            var listScrollView = new ScrollView();
            AbsoluteLayout.SetLayoutFlags(listScrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listScrollView, new Rectangle(0, 0, 1, 1));
            listScrollView.Padding = new Thickness(0);
            listScrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter", converter: GetResource<IValueConverter>("boolInvert")));
            var listLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0
            };
            listLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AssetMaintenanceFormLists"));
            BindableLayout.SetItemTemplate(listLayout, new DataTemplate(LoadDataTemplate));
            listScrollView.Content = listLayout;
            absLayout.Children.Add(listScrollView);

            filter = new Grid();
            filter.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter"));
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Rectangle(0, 0, 1, 1));
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filter.RowSpacing = 0;

            var fieldsScrollView = new ScrollView();
            Grid.SetRow(fieldsScrollView, 0);
            var fieldsLayout = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            fieldsLayout.Children.Add(CreateHeaderLabel("Maintenance_Code"));
            var maintenanceCodeEntry = new BorderlessEntry
            {
                Placeholder = Translate("Maintenance_Code"),
                PlaceholderColor = Color.Gray,
                TextColor = Color.Black
            };
            maintenanceCodeEntry.SetBinding(Entry.TextProperty, new Binding("MaintenanceCodeFilter"));
            maintenanceCodeEntry.FontSize = 18;
            fieldsLayout.Children.Add(CreateFieldFrame(CreateFieldContent(maintenanceCodeEntry, new Thickness(5))));

            fieldsLayout.Children.Add(CreateHeaderLabel("Maintenance_RequestDate"));
            fieldsLayout.Children.Add(CreateFieldFrame(CreateFieldContent(
                CreateDatePicker("Maintenance_RequestDate", "RequestDateFromFilter", "RequestDateFromFilterTextColor"),
                new Thickness(5))));

            fieldsLayout.Children.Add(CreateHeaderLabel("TransferDateTo"));
            fieldsLayout.Children.Add(CreateFieldFrame(CreateFieldContent(
                CreateDatePicker("TransferDateTo", "RequestDateToFilter", "RequestDateToFilterTextColor"),
                new Thickness(5))));

            fieldsLayout.Children.Add(CreateHeaderLabel("MinozoOrg"));
            fieldsLayout.Children.Add(CreateSelectorFrame(
                "OrganizationListPageCommand", "OrganizationText", "OrganizationTextColor",
                "OrganizationIcon", "OrganizationIconColor", "OrganizationToggleCommand"));

            fieldsLayout.Children.Add(CreateHeaderLabel("Status"));
            fieldsLayout.Children.Add(CreateSelectorFrame(
                "StatusListPageCommand", "StatusText", "StatusTextColor",
                "StatusIcon", "StatusIconColor", "StatusToggleCommand"));

            fieldsScrollView.Content = fieldsLayout;
            filter.Children.Add(fieldsScrollView);

            var buttonsGrid = new Grid();
            Grid.SetRow(buttonsGrid, 1);
            buttonsGrid.Style = GetResource<Style>("btmGrid");
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonsGrid.ColumnSpacing = 10;

            var searchButton = new Button();
            Grid.SetColumn(searchButton, 0);
            searchButton.Style = GetResource<Style>("btnBlue");
            searchButton.Text = Translate("Search");
            searchButton.SetBinding(Button.CommandProperty, new Binding("SearchCommand"));
            buttonsGrid.Children.Add(searchButton);

            var clearButton = new Button();
            Grid.SetColumn(clearButton, 1);
            clearButton.Style = GetResource<Style>("btnGray");
            clearButton.Text = Translate("Clear");
            clearButton.SetBinding(Button.CommandProperty, new Binding("ClearCommand"));
            buttonsGrid.Children.Add(clearButton);

            filter.Children.Add(buttonsGrid);
            absLayout.Children.Add(filter);

            Content = absLayout;
        }

        /// <summary>
        /// Reads through the ResourceDictionary indexer, which throws for a missing key; a value of
        /// another type fails the cast.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Calls the markup extension directly, with no service provider, and casts its result to
        /// string.
        /// </summary>
        private static string Translate(string key)
        {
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

        private static ContentView CreateFieldContent(View content, Thickness padding)
        {
            return new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = padding,
                Content = content
            };
        }

        /// <summary>
        /// Lays the given views out left to right in one horizontal row, inside a gray-bordered
        /// frame with corner radius 10, zero padding and clipping.
        /// </summary>
        private static Frame CreateFieldFrame(params View[] children)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var child in children)
            {
                row.Children.Add(child);
            }

            return new Frame
            {
                CornerRadius = 10,
                BorderColor = Color.Gray,
                HasShadow = false,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                IsClippedToBounds = true,
                Content = row
            };
        }

        /// <summary>
        /// Each picker binds its date and its text color to separate paths, so the filter's start
        /// and end dates are held independently.
        /// </summary>
        private static ClearableDatePicker CreateDatePicker(string placeHolderKey, string datePath, string textColorPath)
        {
            var datePicker = new ClearableDatePicker();
            // On iOS this pushes the chosen date to the binding only when the picker closes, not
            // on every wheel change.
            datePicker.SetValue(iOSSpecific.Picker.UpdateModeProperty, iOSSpecific.UpdateMode.WhenFinished);
            datePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            datePicker.DoneText = Translate("OK");
            datePicker.ClearText = Translate("Clear");
            datePicker.PlaceHolder = Translate(placeHolderKey);
            datePicker.SetBinding(ClearableDatePicker.NullableDateProperty, new Binding(datePath));
            datePicker.SetBinding(DatePicker.TextColorProperty, new Binding(textColorPath));
            return datePicker;
        }

        private static Frame CreateSelectorFrame(string listCommandPath, string textPath, string textColorPath,
            string iconPath, string iconColorPath, string toggleCommandPath)
        {
            // The label is InputTransparent, so taps pass through to the list recognizer on the
            // ContentView that wraps it.
            var valueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = new Thickness(5)
            };
            valueLabel.SetBinding(Label.TextProperty, new Binding(textPath));
            valueLabel.FontSize = 18;
            valueLabel.SetBinding(Label.TextColorProperty, new Binding(textColorPath));

            var valueView = CreateFieldContent(valueLabel, new Thickness(5, 10));
            var listTap = new TapGestureRecognizer();
            listTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(listCommandPath));
            valueView.GestureRecognizers.Add(listTap);

            var icon = new IconImage();
            icon.SetBinding(IconImage.IconProperty, new Binding(iconPath));
            icon.SetValue(IconImage.IconSizeProperty, 20d);
            icon.VerticalOptions = LayoutOptions.Center;
            icon.SetBinding(IconImage.IconColorProperty, new Binding(iconColorPath));
            icon.Margin = new Thickness(0, 0, 15, 0);
            // The icon has its own recognizer, so tapping it runs the toggle command instead of
            // opening the list.
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(toggleCommandPath));
            icon.GestureRecognizers.Add(toggleTap);

            return CreateFieldFrame(valueView, icon);
        }
    }
}
