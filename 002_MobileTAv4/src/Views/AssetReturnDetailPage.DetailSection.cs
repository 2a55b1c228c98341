/*
 * Builds the asset return detail form in code and binds its controls by name to properties and
 * commands of AssetReturnDetailPageViewModel. The form stacks the code and status labels, the
 * document code and date, organization and division pickers, and a receiver entry. A loading
 * indicator shares one grid cell with the form and sits over it. Colors, enabled state, visibility
 * and tap actions all come from the view model, so this method keeps no state of its own.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class AssetReturnDetailPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new view tree. None of the bindings names a source, so all of them
        /// resolve against the BindingContext that the returned view inherits from the page. nameof
        /// only checks that the names exist when compiling.
        /// </summary>
        private View CreateDetailSection()
        {
            var loadingIndicator = new ActivityIndicator();
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(AssetReturnDetailPageViewModel.IsLoading));
            // IsLoading drives the spinner's animation and its visibility, and also the wrapper's
            // visibility on the next lines. When IsLoading is false, the wrapper that overlaps the
            // form is hidden too.
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetReturnDetailPageViewModel.IsLoading));
            var loadingView = new ContentView { Content = loadingIndicator };
            loadingView.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetReturnDetailPageViewModel.IsLoading));

            var codeLabel = new Label();
            codeLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.Code));

            var statusLabel = new Label();
            statusLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.StatusText));

            var documentCodeFrame = new Frame();
            documentCodeFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetReturnDetailPageViewModel.DocumentCodeBackColor));
            var documentCodeEntry = new Entry();
            documentCodeEntry.SetBinding(Entry.TextProperty, nameof(AssetReturnDetailPageViewModel.DocumentCode));
            documentCodeEntry.SetBinding(Entry.TextColorProperty, nameof(AssetReturnDetailPageViewModel.DocumentCodeTextColor));
            // IsEdit decides whether the document code can be typed into. Its colors follow
            // separate view model properties.
            documentCodeEntry.SetBinding(VisualElement.IsEnabledProperty, nameof(AssetReturnDetailPageViewModel.IsEdit));
            documentCodeFrame.Content = documentCodeEntry;

            var documentDateFrame = new Frame();
            documentDateFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetReturnDetailPageViewModel.DocumentDateBackColor));
            // The date's enabled state is bound on the frame, because the label inside it takes no
            // input of its own.
            documentDateFrame.SetBinding(VisualElement.IsEnabledProperty, nameof(AssetReturnDetailPageViewModel.IsEdit));
            var documentDateLabel = new Label();
            documentDateLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.DocumentDate));
            documentDateLabel.SetBinding(Label.TextColorProperty, nameof(AssetReturnDetailPageViewModel.DocumentDateTextColor));
            documentDateFrame.Content = documentDateLabel;

            var organizationFrame = new Frame();
            organizationFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetReturnDetailPageViewModel.OrganizationBackColor));
            // The organization frame and the icon inside it carry separate commands. A tap on the
            // frame body runs the select command, and a tap on the icon runs the toggle command.
            var organizationSelectTap = new TapGestureRecognizer();
            organizationSelectTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetReturnDetailPageViewModel.OrganizationSelectCommand));
            organizationFrame.GestureRecognizers.Add(organizationSelectTap);
            var organizationLabel = new Label();
            organizationLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.OrganizationText));
            organizationLabel.SetBinding(Label.TextColorProperty, nameof(AssetReturnDetailPageViewModel.OrganizationTextColor));
            // The label gets the same background as its frame, so the label does not show as a
            // different-colored block inside the frame.
            organizationLabel.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetReturnDetailPageViewModel.OrganizationBackColor));
            var organizationIconLabel = new Label();
            organizationIconLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.OrganizationIcon));
            organizationIconLabel.SetBinding(Label.TextColorProperty, nameof(AssetReturnDetailPageViewModel.OrganizationIconColor));
            var organizationToggleTap = new TapGestureRecognizer();
            organizationToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetReturnDetailPageViewModel.OrganizationToggleCommand));
            organizationIconLabel.GestureRecognizers.Add(organizationToggleTap);
            organizationFrame.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { organizationLabel, organizationIconLabel }
            };

            var divisionRow = new StackLayout();
            // DivisionDisplay hides the whole division row and also the frame inside it. Both must
            // be true-bound for the division picker to appear.
            divisionRow.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetReturnDetailPageViewModel.DivisionDisplay));
            var divisionFrame = new Frame();
            divisionFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetReturnDetailPageViewModel.DivisionBackColor));
            divisionFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(AssetReturnDetailPageViewModel.DivisionDisplay));
            var divisionSelectTap = new TapGestureRecognizer();
            // Division mirrors organization: a frame tap runs the select command and an icon tap
            // runs the toggle command, each with its own bound colors.
            divisionSelectTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetReturnDetailPageViewModel.DivisionSelectCommand));
            divisionFrame.GestureRecognizers.Add(divisionSelectTap);
            var divisionLabel = new Label();
            divisionLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.DivisionText));
            divisionLabel.SetBinding(Label.TextColorProperty, nameof(AssetReturnDetailPageViewModel.DivisionTextColor));
            divisionLabel.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetReturnDetailPageViewModel.DivisionBackColor));
            var divisionIconLabel = new Label();
            divisionIconLabel.SetBinding(Label.TextProperty, nameof(AssetReturnDetailPageViewModel.DivisionIcon));
            divisionIconLabel.SetBinding(Label.TextColorProperty, nameof(AssetReturnDetailPageViewModel.DivisionIconColor));
            var divisionToggleTap = new TapGestureRecognizer();
            divisionToggleTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(AssetReturnDetailPageViewModel.DivisionToggleCommand));
            divisionIconLabel.GestureRecognizers.Add(divisionToggleTap);
            divisionFrame.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { divisionLabel, divisionIconLabel }
            };
            divisionRow.Children.Add(divisionFrame);

            var receiverEntry = new Entry();
            // The receiver entry has no enabled binding, unlike the document code, so it stays
            // editable whatever IsEdit is.
            receiverEntry.SetBinding(Entry.TextProperty, nameof(AssetReturnDetailPageViewModel.Receiver));

            // The order of the children sets the on-screen order from top to bottom.
            var form = new StackLayout
            {
                Children =
                {
                    codeLabel,
                    statusLabel,
                    documentCodeFrame,
                    documentDateFrame,
                    organizationFrame,
                    divisionRow,
                    receiverEntry
                }
            };

            // With no row or column definitions, both children land in cell 0,0. loadingView is
            // added last, so it draws over the form while it is visible.
            return new Grid
            {
                Children = { form, loadingView }
            };
        }
    }
}
