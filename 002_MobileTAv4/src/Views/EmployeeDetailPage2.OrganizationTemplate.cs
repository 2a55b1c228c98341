/*
 * Builds, in code, the visual for one organization entry: a single-row grid with the organization
 * name on the left and tappable leader, default and delete icons after it. Each icon's tap is
 * routed to a command on the page's own binding context and passes along the entry's data. The
 * name and the first two icon colors come from the entry, while delete's visibility comes from the
 * page's edit state.
 */
namespace MobileTAv4.Views
{
    using Xamarin.Forms;

    public partial class EmployeeDetailPage2 : ContentPage
    {
        /// <summary>
        /// Creates a new grid on each call and returns it as an object. Bindings without a source
        /// resolve against whatever binding context the grid later receives.
        /// </summary>
        private object LoadOrganizationItemTemplate()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                ColumnSpacing = 0,
            };
            // The converter parses "Auto" and "*" the same way XAML does. The one Auto row grows
            // to the tallest child, so a wrapped name can make the row taller than the icons.
            grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            // The star column takes all width the Auto columns leave over, so the name wraps
            // inside it while each icon keeps its natural size.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            // Organization name
            var organizationLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Gray,
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
            };
            Grid.SetRow(organizationLabel, 0);
            Grid.SetColumn(organizationLabel, 0);
            // The path is relative to the row's binding context, so the label shows that entry's
            // OrganizationName.
            organizationLabel.SetBinding(Label.TextProperty, "OrganizationName");
            grid.Children.Add(organizationLabel);

            // Leader
            var leaderView = new ContentView { Padding = new Thickness(5) };
            Grid.SetRow(leaderView, 0);
            Grid.SetColumn(leaderView, 1);
            var leaderTap = new TapGestureRecognizer();
            // Setting the source to the page makes the path resolve against the page's
            // BindingContext, not the entry. One command on the page's model then serves every
            // row. The parameter "." hands over the tapped entry itself.
            leaderTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LeaderCommad", source: this));
            leaderTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            leaderView.GestureRecognizers.Add(leaderTap);
            var leaderIcon = new IconImage();
            leaderIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            leaderIcon.SetValue(IconImage.IconProperty, "fas-user-tie");
            // The color is bound per entry, so each row can show its own leader state with the
            // same icon.
            leaderIcon.SetBinding(IconImage.IconColorProperty, "LeaderColor");
            leaderIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            leaderIcon.SetValue(IconImage.IconSizeProperty, 18d);
            leaderView.Content = leaderIcon;
            grid.Children.Add(leaderView);

            // Default
            var defaultView = new ContentView { Padding = new Thickness(5) };
            Grid.SetRow(defaultView, 0);
            Grid.SetColumn(defaultView, 2);
            var defaultTap = new TapGestureRecognizer();
            // Follows the same page-command and entry-parameter pattern as the leader tap, here
            // for the default star.
            defaultTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DefaultOrgCommand", source: this));
            defaultTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            defaultView.GestureRecognizers.Add(defaultTap);
            var defaultIcon = new IconImage();
            defaultIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            defaultIcon.SetValue(IconImage.IconProperty, "fas-star");
            defaultIcon.SetBinding(IconImage.IconColorProperty, "DefaultColor");
            defaultIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            defaultIcon.SetValue(IconImage.IconSizeProperty, 18d);
            defaultView.Content = defaultIcon;
            grid.Children.Add(defaultView);

            // Delete
            var deleteView = new ContentView { Padding = new Thickness(5, 5, 0, 5) };
            Grid.SetRow(deleteView, 0);
            Grid.SetColumn(deleteView, 3);
            // The delete icon appears only while the page's OnEdit is true. While hidden, it also
            // receives no taps.
            deleteView.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.OnEdit", source: this));
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteOrgCommand", source: this));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            deleteView.GestureRecognizers.Add(deleteTap);
            var deleteIcon = new IconImage();
            deleteIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            deleteIcon.SetValue(IconImage.IconProperty, "fas-times");
            // Unlike the other icons, this color is fixed from application resources. The indexer
            // throws if "pixelRed" is absent, and the cast fails if the value is not a Color.
            deleteIcon.IconColor = (Color)Application.Current.Resources["pixelRed"];
            deleteIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            deleteIcon.SetValue(IconImage.IconSizeProperty, 18d);
            deleteView.Content = deleteIcon;
            grid.Children.Add(deleteView);

            // Each call returns a separate grid, so rows never share view instances.
            return grid;
        }
    }
}
