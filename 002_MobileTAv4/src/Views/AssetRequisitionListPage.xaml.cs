/*
 * Builds the asset requisition list page's visual tree in code and binds each control by property
 * name to AssetRequisitionListPageViewModel, so controls show data only when the page's
 * BindingContext exposes those names. InitializeLayout assigns the partial class fields
 * contentPage, loading_layout, filter, documentDateFilter, documentDateToFilter and absLayout,
 * then makes absLayout the page Content. CreateSelectorRow builds the organization and status
 * rows. While IsFilter is true, a filter panel floats over the list with a dimming backdrop. While
 * IsLoading is true, a translucent overlay with a spinner covers the whole page.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    public partial class AssetRequisitionListPage : ContentPage
    {
        void InitializeLayout()
        {
            contentPage = this;

            var titleLabel = new Label { FontAttributes = FontAttributes.Bold, Margin = new Thickness(10) };
            titleLabel.SetBinding(Label.TextProperty, nameof(AssetRequisitionListPageViewModel.PageTitle));

            // The 30% black overlay dims and covers everything beneath it, and both it and its
            // spinner follow IsLoading.
            loading_layout = new ContentView { BackgroundColor = Color.FromRgba(0, 0, 0, 0.3) };
            loading_layout.SetBinding(IsVisibleProperty, nameof(AssetRequisitionListPageViewModel.IsLoading));
            var loadingIndicator = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AssetRequisitionListPageViewModel.IsLoading));
            loadingIndicator.SetBinding(IsVisibleProperty, nameof(AssetRequisitionListPageViewModel.IsLoading));
            loading_layout.Content = loadingIndicator;

            // The backdrop shares the filter panel's IsFilter binding, so the list is dimmed
            // exactly while the panel is open.
            var filterBackdrop = new BoxView { BackgroundColor = Color.FromRgba(0, 0, 0, 0.3) };
            filterBackdrop.SetBinding(IsVisibleProperty, nameof(AssetRequisitionListPageViewModel.IsFilter));

            var requisitionList = new CollectionView();
            requisitionList.SetBinding(ItemsView.ItemsSourceProperty, nameof(AssetRequisitionListPageViewModel.AssetRequisitionLists));

            // VerticalOptions Start keeps the panel at the top of the list area at its natural
            // height instead of stretching over the whole list.
            filter = new Grid { BackgroundColor = Color.White, Padding = new Thickness(10), VerticalOptions = LayoutOptions.Start };
            filter.SetBinding(IsVisibleProperty, nameof(AssetRequisitionListPageViewModel.IsFilter));
            // The filter uses six Auto rows and two equal Star columns, so two single-cell
            // children in one row split the width evenly.
            for (int i = 0; i < 6; i++)
                filter.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            filter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filter.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var documentCodeEntry = new Entry();
            documentCodeEntry.SetBinding(Entry.TextProperty, nameof(AssetRequisitionListPageViewModel.DocumentCodeFilter));
            // Children.Add(view, left, top) takes the column first, so this is column 0, row 0,
            // and the column span of 2 makes the entry full width.
            filter.Children.Add(documentCodeEntry, 0, 0);
            Grid.SetColumnSpan(documentCodeEntry, 2);

            var documentDatePicker = new DatePicker();
            documentDatePicker.SetBinding(DatePicker.DateProperty, nameof(AssetRequisitionListPageViewModel.DocumentDateFilter));
            documentDatePicker.SetBinding(DatePicker.TextColorProperty, nameof(AssetRequisitionListPageViewModel.DocumentDateFilterTextColor));
            // Each date picker is wrapped in a ContentView held in a field, and the grid cell
            // holds the wrapper rather than the picker.
            documentDateFilter = new ContentView { Content = documentDatePicker };
            filter.Children.Add(documentDateFilter, 0, 1);

            var documentDateToPicker = new DatePicker();
            documentDateToPicker.SetBinding(DatePicker.DateProperty, nameof(AssetRequisitionListPageViewModel.DocumentDateToFilter));
            documentDateToPicker.SetBinding(DatePicker.TextColorProperty, nameof(AssetRequisitionListPageViewModel.DocumentDateToFilterTextColor));
            documentDateToFilter = new ContentView { Content = documentDateToPicker };
            filter.Children.Add(documentDateToFilter, 1, 1);

            // The arguments are view model property names used as binding paths, in the order list
            // page command, text, text color, icon, icon color and toggle command.
            var organizationRow = CreateSelectorRow(
                nameof(AssetRequisitionListPageViewModel.OrganizationListPageCommand),
                nameof(AssetRequisitionListPageViewModel.OrganizationText),
                nameof(AssetRequisitionListPageViewModel.OrganizationTextColor),
                nameof(AssetRequisitionListPageViewModel.OrganizationIcon),
                nameof(AssetRequisitionListPageViewModel.OrganizationIconColor),
                nameof(AssetRequisitionListPageViewModel.OrganizationToggleCommand));
            filter.Children.Add(organizationRow, 0, 2);
            Grid.SetColumnSpan(organizationRow, 2);

            var statusRow = CreateSelectorRow(
                nameof(AssetRequisitionListPageViewModel.StatusListPageCommand),
                nameof(AssetRequisitionListPageViewModel.StatusText),
                nameof(AssetRequisitionListPageViewModel.StatusTextColor),
                nameof(AssetRequisitionListPageViewModel.StatusIcon),
                nameof(AssetRequisitionListPageViewModel.StatusIconColor),
                nameof(AssetRequisitionListPageViewModel.StatusToggleCommand));
            filter.Children.Add(statusRow, 0, 3);
            Grid.SetColumnSpan(statusRow, 2);

            var searchButton = new Button();
            searchButton.SetBinding(Button.CommandProperty, nameof(AssetRequisitionListPageViewModel.SearchCommand));
            // Search and Clear share row 4, in column 0 and column 1.
            filter.Children.Add(searchButton, 0, 4);

            var clearButton = new Button();
            clearButton.SetBinding(Button.CommandProperty, nameof(AssetRequisitionListPageViewModel.ClearCommand));
            filter.Children.Add(clearButton, 1, 4);

            // In a Grid, children added later draw on top, so the filter panel sits above the
            // backdrop, which sits above the list.
            var listArea = new Grid();
            listArea.Children.Add(requisitionList);
            listArea.Children.Add(filterBackdrop);
            listArea.Children.Add(filter);

            var mainLayout = new StackLayout { Spacing = 0 };
            mainLayout.Children.Add(titleLabel);
            // The ContentView uses FillAndExpand so the list area takes all the height left under
            // the title in the zero-spacing stack.
            mainLayout.Children.Add(new ContentView { Content = listArea, VerticalOptions = LayoutOptions.FillAndExpand });

            absLayout = new AbsoluteLayout();
            // Proportional bounds (0, 0, 1, 1) with AbsoluteLayoutFlags.All make each child fill
            // the AbsoluteLayout, and loading_layout, added last, stacks over the main layout.
            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            absLayout.Children.Add(mainLayout);
            absLayout.Children.Add(loading_layout);

            Content = absLayout;
        }

        /// <summary>
        /// Returns a two-column row with the label in the Star column and a 24x24 icon in the Auto
        /// column. The bindings are paths resolved against the BindingContext the row inherits. The
        /// whole row is tapped to run listPageCommand, and the icon has its own recognizer for
        /// toggleCommand.
        /// </summary>
        static Grid CreateSelectorRow(string listPageCommand, string text, string textColor, string icon, string iconColor, string toggleCommand)
        {
            var row = new Grid();
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var rowTap = new TapGestureRecognizer();
            rowTap.SetBinding(TapGestureRecognizer.CommandProperty, listPageCommand);
            row.GestureRecognizers.Add(rowTap);

            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, text);
            label.SetBinding(Label.TextColorProperty, textColor);
            row.Children.Add(label, 0, 0);

            var image = new Image { WidthRequest = 24, HeightRequest = 24 };
            image.SetBinding(Image.SourceProperty, icon);
            // This binds the Community Toolkit's attached tint color, so the icon's color follows
            // the iconColor property.
            image.SetBinding(IconTintColorEffect.TintColorProperty, iconColor);
            var iconTap = new TapGestureRecognizer();
            iconTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommand);
            image.GestureRecognizers.Add(iconTap);
            row.Children.Add(image, 1, 0);

            return row;
        }
    }
}
