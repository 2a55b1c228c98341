/*
 * Builds the page's action area in code: a tappable target-director region, a Save/Cancel bar, an
 * Add button and an Edit button, stacked vertically. Each binding path is a view model member
 * name, so it resolves against whatever binding context the page has. IsEdit and IsAdd drive which
 * controls appear.
 */
using Xamarin.Forms;

using MobileTAv4.ViewModels;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetTransferDetailPage : ContentPage
    {
        View CreateActionLayout()
        {
            var targetDirectorTap = new TapGestureRecognizer();
            targetDirectorTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetTransferDetailPageViewModel.TargetDirectorToggleCommand));

            var targetDirector = new StackLayout();
            targetDirector.GestureRecognizers.Add(targetDirectorTap);
            // When ReadOnly is true the region ignores input, so taps pass through and the toggle
            // command never fires.
            targetDirector.SetBinding(InputTransparentProperty, nameof(AssetTransferDetailPageViewModel.ReadOnly));

            var saveCancelBar = new StackLayout { Orientation = StackOrientation.Horizontal };
            saveCancelBar.SetBinding(IsVisibleProperty, nameof(AssetTransferDetailPageViewModel.IsEdit));

            var btnSave = new Button { Text = "Save" };
            // Save's enabled state also follows IsEdit, matching its bar's visibility.
            btnSave.SetBinding(IsEnabledProperty, nameof(AssetTransferDetailPageViewModel.IsEdit));
            btnSave.SetBinding(Button.CommandProperty, nameof(AssetTransferDetailPageViewModel.SaveCommand));

            var btnCancel = new Button { Text = "Cancel" };
            btnCancel.SetBinding(Button.CommandProperty, nameof(AssetTransferDetailPageViewModel.CancelCommand));

            saveCancelBar.Children.Add(btnSave);
            saveCancelBar.Children.Add(btnCancel);

            var btnAdd = new Button { Text = "Add" };
            btnAdd.SetBinding(IsVisibleProperty, nameof(AssetTransferDetailPageViewModel.IsAdd));
            btnAdd.SetBinding(Button.CommandProperty, nameof(AssetTransferDetailPageViewModel.AddCommand));

            var btnEdit = new Button { Text = "Edit" };
            // The inverted converter shows Edit exactly when IsEdit is false, so Edit and the
            // Save/Cancel bar never appear together.
            btnEdit.SetBinding(IsVisibleProperty, nameof(AssetTransferDetailPageViewModel.IsEdit), converter: new Xamarin.CommunityToolkit.Converters.InvertedBoolConverter());
            btnEdit.SetBinding(Button.CommandProperty, nameof(AssetTransferDetailPageViewModel.EditCommand));

            // Child order sets the on-screen order from top to bottom.
            var layout = new StackLayout();
            layout.Children.Add(targetDirector);
            layout.Children.Add(saveCancelBar);
            layout.Children.Add(btnAdd);
            layout.Children.Add(btnEdit);
            return layout;
        }
    }
}
