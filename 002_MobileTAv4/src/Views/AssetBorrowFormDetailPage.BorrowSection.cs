/*
 * Builds the borrow-request part of the asset borrow form page in code, as a vertical stack of
 * framed rows for reason, from date, due date, director, approver and officer. Each control is
 * bound by property-name string to the page's BindingContext, which the children inherit, so
 * values, colours, enabled state and tap commands all come from the view model. The reason and the
 * two dates write user edits back, while the colours and commands are only read. The section does
 * not hold its own state; it needs the view model to supply the named properties.
 */
using MobileTAv4.Models;
using MobileTAv4.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class AssetBorrowFormDetailPage : ContentPage
    {
        /// <summary>
        /// Yields null when the BindingContext is unset or is some other type, so callers must
        /// check before use.
        /// </summary>
        AssetBorrowFormDetailPageViewModel Obj => BindingContext as AssetBorrowFormDetailPageViewModel;

        /// <summary>
        /// Creates fresh controls on each call, so it should be called once per page build; a
        /// second call gives a separate, equally bound section.
        /// </summary>
        View BuildBorrowSection()
        {
            // Reason
            var reasonFrame = new Frame();
            // The frame and its editor share the ReasonBackColor binding so the whole row shows
            // one colour, for example when the view model marks the field.
            reasonFrame.SetBinding(VisualElement.BackgroundColorProperty, "ReasonBackColor");
            var reasonEditor = new Editor();
            // TwoWay pushes typed text into the view model's Reason; a misspelled path fails
            // silently at runtime rather than at compile time.
            reasonEditor.SetBinding(Editor.TextProperty, "Reason", BindingMode.TwoWay);
            reasonEditor.SetBinding(Editor.TextColorProperty, "ReasonTextColor");
            // IsEdit gates every editable control in this section, so turning it off makes the
            // form read-only in one place.
            reasonEditor.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");
            reasonEditor.SetBinding(VisualElement.BackgroundColorProperty, "ReasonBackColor");
            reasonFrame.Content = reasonEditor;

            // From date
            var fromDateFrame = new Frame();
            fromDateFrame.SetBinding(VisualElement.BackgroundColorProperty, "FromDateBackColor");
            var fromDatePicker = new DatePicker();
            fromDatePicker.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");
            // TwoWay lets the picked date flow back into FromDate; the same pattern holds for
            // DueDate below.
            fromDatePicker.SetBinding(DatePicker.DateProperty, "FromDate", BindingMode.TwoWay);
            fromDatePicker.SetBinding(DatePicker.TextColorProperty, "FromDateTextColor");
            fromDateFrame.Content = fromDatePicker;

            // Due date
            var dueDateFrame = new Frame();
            dueDateFrame.SetBinding(VisualElement.BackgroundColorProperty, "DueDateBackColor");
            var dueDatePicker = new DatePicker();
            dueDatePicker.SetBinding(VisualElement.IsEnabledProperty, "IsEdit");
            dueDatePicker.SetBinding(DatePicker.DateProperty, "DueDate", BindingMode.TwoWay);
            dueDatePicker.SetBinding(DatePicker.TextColorProperty, "DueDateTextColor");
            dueDateFrame.Content = dueDatePicker;

            // Director
            var directorFrame = new Frame();
            directorFrame.SetBinding(VisualElement.BackgroundColorProperty, "DirectorBackColor");
            var directorTap = new TapGestureRecognizer();
            // A tap anywhere on the director row runs DirectorSelectCommand, letting the user pick
            // a director.
            directorTap.SetBinding(TapGestureRecognizer.CommandProperty, "DirectorSelectCommand");
            directorFrame.GestureRecognizers.Add(directorTap);
            var directorLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
            directorLabel.SetBinding(Label.TextProperty, "DirectorText");
            directorLabel.SetBinding(Label.TextColorProperty, "DirectorTextColor");
            directorLabel.SetBinding(VisualElement.BackgroundColorProperty, "DirectorBackColor");
            var directorIcon = new Label();
            directorIcon.SetBinding(Label.TextProperty, "DirectorIcon");
            directorIcon.SetBinding(Label.TextColorProperty, "DirectorIconColor");
            var directorIconTap = new TapGestureRecognizer();
            // The icon carries its own recognizer bound to a separate toggle command, so it can
            // act apart from selecting.
            directorIconTap.SetBinding(TapGestureRecognizer.CommandProperty, "DirectorToggleCommand");
            directorIcon.GestureRecognizers.Add(directorIconTap);
            directorFrame.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { directorLabel, directorIcon }
            };

            // Approver
            var approverFrame = new Frame();
            // The approver row appears only while IsTypeIn is true, so the stack shows five or six
            // rows depending on that flag.
            approverFrame.SetBinding(VisualElement.IsVisibleProperty, "IsTypeIn");
            approverFrame.SetBinding(VisualElement.BackgroundColorProperty, "ApproverBackColor");
            var approverTap = new TapGestureRecognizer();
            approverTap.SetBinding(TapGestureRecognizer.CommandProperty, "ApproverSelectCommand");
            approverFrame.GestureRecognizers.Add(approverTap);
            var approverLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
            approverLabel.SetBinding(Label.TextProperty, "ApproverText");
            approverLabel.SetBinding(Label.TextColorProperty, "ApproverTextColor");
            approverLabel.SetBinding(VisualElement.BackgroundColorProperty, "ApproverBackColor");
            var approverIcon = new Label();
            approverIcon.SetBinding(Label.TextProperty, "ApproverIcon");
            approverIcon.SetBinding(Label.TextColorProperty, "ApproverIconColor");
            var approverIconTap = new TapGestureRecognizer();
            approverIconTap.SetBinding(TapGestureRecognizer.CommandProperty, "ApproverToggleCommand");
            approverIcon.GestureRecognizers.Add(approverIconTap);
            approverFrame.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { approverLabel, approverIcon }
            };

            // Officer
            var officerFrame = new Frame();
            officerFrame.SetBinding(VisualElement.BackgroundColorProperty, "OfficerBackColor");
            var officerTap = new TapGestureRecognizer();
            // The officer row takes its colour and its select command from the view model like the
            // rows above.
            officerTap.SetBinding(TapGestureRecognizer.CommandProperty, "OfficerSelectCommand");
            officerFrame.GestureRecognizers.Add(officerTap);

            // Child order here is the on-screen order from top to bottom.
            return new StackLayout
            {
                Children =
                {
                    reasonFrame,
                    fromDateFrame,
                    dueDateFrame,
                    directorFrame,
                    approverFrame,
                    officerFrame
                }
            };
        }
    }
}
