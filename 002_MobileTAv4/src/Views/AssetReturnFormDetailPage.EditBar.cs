/*
 * Builds a horizontal bar holding an Add button, an edit switch and an Edit button, each bound by
 * property name to the page's binding context. The bar's visibility follows the inverse of
 * ReadOnly.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetReturnFormDetailPage : ContentPage
    {
        private View CreateEditBar()
        {
            var addButton = new Button { Text = "Add" };
            addButton.SetBinding(Button.CommandProperty, nameof(AssetReturnFormDetailPageViewModel.AddCommand));

            var editSwitch = new Switch();
            // TwoWay, so flipping the switch writes IsEdit back to the source, and changes to
            // IsEdit move the switch.
            editSwitch.SetBinding(Switch.IsToggledProperty, nameof(AssetReturnFormDetailPageViewModel.IsEdit), BindingMode.TwoWay);

            var editButton = new Button { Text = "Edit" };
            editButton.SetBinding(Button.CommandProperty, nameof(AssetReturnFormDetailPageViewModel.EditCommand));

            var bar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { addButton, editSwitch, editButton }
            };
            // The converter flips the value, so ReadOnly true hides the whole bar and false shows
            // it.
            bar.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetReturnFormDetailPageViewModel.ReadOnly), converter: new Xamarin.CommunityToolkit.Converters.InvertedBoolConverter());
            return bar;
        }
    }
}
