/*
 * Builds an item template for list rows that pair a wrapping gray text label with a toggle switch,
 * both bound to properties of each row's data item.
 */
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileTAv4.Views
{
    public partial class EmployeeDetailPage2 : ContentPage
    {
        private static DataTemplate CreateSwitchItemTemplate()
        {
            // The factory lambda runs each time a row's content is created, so every row gets its
            // own grid, label and switch instead of sharing instances.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    ColumnSpacing = 0
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The star column takes whatever width the auto-sized switch column leaves, so
                // long text wraps rather than pushing the switch off screen.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.Gray,
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                label.SetBinding(Label.TextProperty, "Text");
                grid.Children.Add(label, 0, 0);

                var toggle = new Xamarin.Forms.Switch
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center
                };
                toggle.SetBinding(VisualElement.IsEnabledProperty, "Enabled");
                // TwoWay writes the user's tap back to the item's IsToggled, while the Enabled
                // binding can lock the switch yet still show its state.
                toggle.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, "IsToggled", BindingMode.TwoWay);
                grid.Children.Add(toggle, 1, 0);

                return grid;
            });
        }
    }
}
