/*
 * Builds the asset borrow form list page in code, without XAML. A full-page AbsoluteLayout holds
 * three layers: a loading overlay, a scrollable list of forms and a filter panel. Every element
 * binds by path to the page's BindingContext. IsFilter shows the filter grid, and the same value
 * passed through the "boolInvert" converter hides the list, so the two swap places. The static
 * helpers build the filter's header labels and rounded framed rows, and each selector row takes
 * its binding paths from a base name.
 */
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using MobileTAv4.ViewModels;
using MobileTAv4.Resources;
using MobileTAv4.Models;

namespace MobileTAv4.Views
{
    public partial class AssetBorrowFormListPage : ContentPage
    {
        /// <summary>
        /// Names are registered in the page's name scope so they can be found by name. Styles and
        /// converters are read from Application.Current.Resources, so those keys must exist before
        /// this method runs.
        /// </summary>
        private void InitializeComponent()
        {
            contentPage = this;
            absLayout = new AbsoluteLayout();
            loading_layout = new ContentView();
            filter = new Grid();

            Xamarin.Forms.Internals.INameScope nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("contentPage", contentPage);
            nameScope.RegisterName("absLayout", absLayout);
            nameScope.RegisterName("loading_layout", loading_layout);
            nameScope.RegisterName("filter", filter);

            SetBinding(Page.TitleProperty, new Binding("PageTitle"));

            var filterToolbarItem = new IconToolbarItem { Priority = 0 };
            filterToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-filter");
            filterToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("FilterToggleCommand"));
            filterToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            ToolbarItems.Add(filterToolbarItem);

            var addToolbarItem = new IconToolbarItem { Priority = 0 };
            addToolbarItem.SetValue(IconToolbarItem.ToolbarIconProperty, "fas-plus");
            addToolbarItem.SetBinding(MenuItem.CommandProperty, new Binding("AddAssetBorrowFormCommand"));
            addToolbarItem.SetValue(IconToolbarItem.IconColorProperty, Color.White);
            addToolbarItem.SetBinding(IconToolbarItem.IsVisibleProperty, new Binding("ReadOnly", converter: (IValueConverter)GetStaticResource("boolInvert")));
            ToolbarItems.Add(addToolbarItem);

            // Loading overlay
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            loading_layout.BackgroundColor = new Color(0, 0, 0, 128 / 255d);
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            var activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));
            loading_layout.Content = activityIndicator;
            absLayout.Children.Add(loading_layout);

            // Form list
            var listScrollView = new ScrollView { Padding = 0 };
            AbsoluteLayout.SetLayoutFlags(listScrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(listScrollView, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            listScrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter", converter: (IValueConverter)GetStaticResource("boolInvert")));
            var itemsLayout = new StackLayout { Padding = 0, Spacing = 0 };
            itemsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AssetBorrowFormLists"));
            BindableLayout.SetItemTemplate(itemsLayout, LoadDataTemplate());
            listScrollView.Content = itemsLayout;
            absLayout.Children.Add(listScrollView);

            // Filter panel
            filter.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFilter"));
            AbsoluteLayout.SetLayoutFlags(filter, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(filter, new Xamarin.Forms.Rectangle(0, 0, 1, 1));
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filter.RowSpacing = 0;

            var filterScrollView = new ScrollView();
            Grid.SetRow(filterScrollView, 0);
            var filterLayout = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Spacing = 5,
                Orientation = StackOrientation.Vertical
            };

            filterLayout.Children.Add(CreateHeaderLabel("TransferType_Borrow"));
            filterLayout.Children.Add(CreateSelectorFrame("TransferType"));

            filterLayout.Children.Add(CreateHeaderLabel("Status"));
            Frame statusFrame = CreateSelectorFrame("Status");
            statusFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StatusBackColor"));
            filterLayout.Children.Add(statusFrame);

            filterLayout.Children.Add(CreateHeaderLabel("SourceOrganization_BorrowForm"));
            filterLayout.Children.Add(CreateSelectorFrame("SourceOrganization"));

            filterLayout.Children.Add(CreateHeaderLabel("TargetOrganization_BorrowForm"));
            filterLayout.Children.Add(CreateSelectorFrame("TargetOrganization"));

            filterLayout.Children.Add(CreateHeaderLabel("TransferDate_Borrow"));
            filterLayout.Children.Add(CreateDateFrame("TransferDate_Borrow", "TransferDateFromFilter"));

            filterLayout.Children.Add(CreateHeaderLabel("TransferDateTo"));
            filterLayout.Children.Add(CreateDateFrame("TransferDateTo", "TransferDateToFilter"));

            filterLayout.Children.Add(CreateHeaderLabel("Borrow_Status"));
            var returnStatusLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 5
            };
            RadioButtonGroup.SetGroupName(returnStatusLayout, "ReturnStatusGroup");
            returnStatusLayout.SetBinding(RadioButtonGroup.SelectedValueProperty, new Binding("SelectReturnStatus"));
            returnStatusLayout.Children.Add(new RadioButton { Content = Translate("AssetBorrowForm_ReturnStatusAll"), Value = "" });
            returnStatusLayout.Children.Add(new RadioButton { Content = Translate("AssetBorrowForm_ReturnStatusY"), Value = "Y" });
            returnStatusLayout.Children.Add(new RadioButton { Content = Translate("AssetBorrowForm_ReturnStatusN"), Value = "N" });
            filterLayout.Children.Add(returnStatusLayout);

            filterScrollView.Content = filterLayout;
            filter.Children.Add(filterScrollView);

            // Bottom buttons
            var buttonGrid = new Grid { Style = (Style)GetStaticResource("btmGrid") };
            Grid.SetRow(buttonGrid, 1);
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            buttonGrid.ColumnSpacing = 10;

            var searchButton = new Button { Style = (Style)GetStaticResource("btnBlue"), Text = Translate("Search") };
            Grid.SetColumn(searchButton, 0);
            searchButton.SetBinding(Button.CommandProperty, new Binding("SearchCommand"));
            buttonGrid.Children.Add(searchButton);

            var clearButton = new Button { Style = (Style)GetStaticResource("btnGray"), Text = Translate("Clear") };
            Grid.SetColumn(clearButton, 1);
            clearButton.SetBinding(Button.CommandProperty, new Binding("ClearCommand"));
            buttonGrid.Children.Add(clearButton);

            filter.Children.Add(buttonGrid);
            absLayout.Children.Add(filter);

            Content = absLayout;
        }

        private static object GetStaticResource(string key)
        {
            // Only application-level resources are searched here. Page-level dictionaries are
            // never consulted.
            return Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // The extension is given a null service provider, and its result is cast to string.
            return (string)((IMarkupExtension)new MobileTAv4.Resources.TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static Label CreateHeaderLabel(string textKey)
        {
            return new Label
            {
                Text = Translate(textKey),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold
            };
        }

        private static Frame CreateFrame(View content)
        {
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

        private static Frame CreateSelectorFrame(string name)
        {
            // The label is input-transparent so that taps reach the recognizer on the ContentView
            // around it.
            var textLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true,
                Margin = 5,
                FontSize = 18
            };
            // Paths are built from the base name. For example, "Status" binds StatusText,
            // StatusTextColor, StatusListPageCommand, StatusIcon, StatusIconColor and
            // StatusToggleCommand.
            textLabel.SetBinding(Label.TextProperty, new Binding(name + "Text"));
            textLabel.SetBinding(Label.TextColorProperty, new Binding(name + "TextColor"));

            var textView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = new Thickness(5, 10),
                Content = textLabel
            };
            // Tapping the text runs the list-page command for this selector.
            var listPageTap = new TapGestureRecognizer();
            listPageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(name + "ListPageCommand"));
            textView.GestureRecognizers.Add(listPageTap);

            var icon = new IconImage
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 15, 0)
            };
            icon.SetBinding(IconImage.IconProperty, new Binding(name + "Icon"));
            icon.SetValue(IconImage.IconSizeProperty, 20d);
            icon.SetBinding(IconImage.IconColorProperty, new Binding(name + "IconColor"));
            // Tapping the icon runs a separate toggle command.
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(name + "ToggleCommand"));
            icon.GestureRecognizers.Add(toggleTap);

            var rowLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            rowLayout.Children.Add(textView);
            rowLayout.Children.Add(icon);
            return CreateFrame(rowLayout);
        }

        private static Frame CreateDateFrame(string placeHolderKey, string dateBindingPath)
        {
            var datePicker = new ClearableDatePicker();
            // On iOS the bound date changes only when the picker is finished, not while the wheel
            // spins.
            datePicker.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.UpdateModeProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            datePicker.SetValue(ClearableDatePicker.IsBorderlessProperty, true);
            datePicker.DoneText = Translate("OK");
            datePicker.ClearText = Translate("Clear");
            datePicker.PlaceHolder = Translate(placeHolderKey);
            // The date is nullable so Clear can empty the filter. For "TransferDateToFilter", the
            // colour path becomes "TransferDateToFilterTextColor".
            datePicker.SetBinding(ClearableDatePicker.NullableDateProperty, new Binding(dateBindingPath));
            datePicker.SetBinding(DatePicker.TextColorProperty, new Binding(dateBindingPath + "TextColor"));

            var pickerView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = 0,
                Padding = 5,
                Content = datePicker
            };

            var rowLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            rowLayout.Children.Add(pickerView);
            return CreateFrame(rowLayout);
        }
    }
}
