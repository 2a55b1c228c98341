/*
 * Builds, in code rather than XAML, the requisition detail section: a receiver label, a subject
 * entry, a detail editor, two officer selector rows and a receive date picker, stacked vertically.
 * Every control binds by property path only, so the values come from whatever BindingContext the
 * returned view inherits, which is expected to be an AssetRequisitionDetailPageViewModel. The
 * officer rows are built by one shared helper that forms binding paths from a prefix.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    public partial class AssetRequisitionDetailPage : ContentPage
    {
        #region Binding

        /// <summary>
        /// Sets no BindingContext itself, so the returned layout shows nothing until it sits under
        /// an element whose BindingContext holds these properties.
        /// </summary>
        private View CreateRequisitionDetailLayout()
        {
            var receiverLabel = new Label();
            receiverLabel.SetBinding(Label.TextProperty, nameof(AssetRequisitionDetailPageViewModel.Receiver));

            var subjectFrame = new Frame { Padding = 0, HasShadow = false };
            // Both the frame and the entry inside it bind to SubjectBackColor, so the padding-free
            // frame and the field always show the same color.
            subjectFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetRequisitionDetailPageViewModel.SubjectBackColor));
            var subjectEntry = new Entry();
            subjectEntry.SetBinding(Entry.TextProperty, nameof(AssetRequisitionDetailPageViewModel.Subject));
            subjectEntry.SetBinding(Entry.TextColorProperty, nameof(AssetRequisitionDetailPageViewModel.SubjectTextColor));
            // Subject and detail share IsEdit for editability, while the receive date picker below
            // follows its own ReceiveDateEnable flag.
            subjectEntry.SetBinding(VisualElement.IsEnabledProperty, nameof(AssetRequisitionDetailPageViewModel.IsEdit));
            subjectEntry.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetRequisitionDetailPageViewModel.SubjectBackColor));
            subjectFrame.Content = subjectEntry;

            var detailFrame = new Frame { Padding = 0, HasShadow = false };
            detailFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetRequisitionDetailPageViewModel.DetailBackColor));
            var detailEditor = new Editor();
            detailEditor.SetBinding(Editor.TextProperty, nameof(AssetRequisitionDetailPageViewModel.Detail));
            detailEditor.SetBinding(Editor.TextColorProperty, nameof(AssetRequisitionDetailPageViewModel.DetailTextColor));
            detailEditor.SetBinding(VisualElement.IsEnabledProperty, nameof(AssetRequisitionDetailPageViewModel.IsEdit));
            detailEditor.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetRequisitionDetailPageViewModel.DetailBackColor));
            detailFrame.Content = detailEditor;

            // The prefixes must match view model property names exactly, because the helper joins
            // them with fixed suffixes; a mistyped prefix is not caught at compile time.
            var receiverOfficer = CreateOfficerSelector("ReceiverOfficer");
            var senderOfficer = CreateOfficerSelector("SenderOfficer");

            var receiveDateFrame = new Frame { Padding = 0, HasShadow = false };
            receiveDateFrame.SetBinding(VisualElement.BackgroundColorProperty, nameof(AssetRequisitionDetailPageViewModel.ReceiveDateBackColor));
            var receiveDatePicker = new DatePicker();
            receiveDatePicker.SetBinding(VisualElement.IsEnabledProperty, nameof(AssetRequisitionDetailPageViewModel.ReceiveDateEnable));
            receiveDatePicker.SetBinding(DatePicker.DateProperty, nameof(AssetRequisitionDetailPageViewModel.ReceiveDate));
            receiveDatePicker.SetBinding(DatePicker.TextColorProperty, nameof(AssetRequisitionDetailPageViewModel.ReceiveDateTextColor));
            receiveDateFrame.Content = receiveDatePicker;

            return new StackLayout
            {
                Children =
                {
                    receiverLabel,
                    subjectFrame,
                    detailFrame,
                    receiverOfficer,
                    senderOfficer,
                    receiveDateFrame
                }
            };
        }

        /// <summary>
        /// For prefix "SenderOfficer" the row binds to SenderOfficerBackColor,
        /// SenderOfficerSelectCommand, SenderOfficerText, SenderOfficerTextColor,
        /// SenderOfficerIcon, SenderOfficerIconColor and SenderOfficerToggleCommand.
        /// </summary>
        private static View CreateOfficerSelector(string prefix)
        {
            var frame = new Frame { Padding = 0, HasShadow = false };
            // Plain string paths replace nameof here, so renaming a view model property leaves
            // this binding silently unresolved.
            frame.SetBinding(VisualElement.BackgroundColorProperty, prefix + "BackColor");
            var selectTap = new TapGestureRecognizer();
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, prefix + "SelectCommand");
            frame.GestureRecognizers.Add(selectTap);

            // FillAndExpand lets the text take the remaining row width, which pushes the icon to
            // the right end.
            var textLabel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand };
            textLabel.SetBinding(Label.TextProperty, prefix + "Text");
            textLabel.SetBinding(Label.TextColorProperty, prefix + "TextColor");
            textLabel.SetBinding(VisualElement.BackgroundColorProperty, prefix + "BackColor");

            var iconLabel = new Label();
            iconLabel.SetBinding(Label.TextProperty, prefix + "Icon");
            iconLabel.SetBinding(Label.TextColorProperty, prefix + "IconColor");
            // The icon carries its own tap recognizer bound to the toggle command, separate from
            // the select command attached to the whole frame.
            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, prefix + "ToggleCommand");
            iconLabel.GestureRecognizers.Add(toggleTap);

            frame.Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { textLabel, iconLabel }
            };
            return frame;
        }
        #endregion
    }
}
