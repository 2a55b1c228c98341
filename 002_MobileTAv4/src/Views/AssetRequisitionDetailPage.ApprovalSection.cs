/*
 * Builds the approval part of the asset requisition detail page in code: three approver rows
 * stacked above a bar of action buttons. Every binding is by path against the inherited binding
 * context, so that context must expose each bound member. Each row turns a prefix into a set of
 * property and command names. The bar's visibility is driven by the ReadOnly, IsAdd and IsEdit
 * flags.
 */
using MobileTAv4.ViewModels;
using System.ComponentModel;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetRequisitionDetailPage : ContentPage
    {
        private View CreateApprovalSection()
        {
            // Rows appear in this fixed order, with the action bar last.
            return new StackLayout
            {
                Children =
                {
                    CreateApproverRow("ApproverOfficer"),
                    CreateApproverRow("GeneralAdminDirector"),
                    CreateApproverRow("ReceiverDirector"),
                    CreateActionBar()
                }
            };
        }

        /// <summary>
        /// For prefix "ReceiverDirector" the row binds ReceiverDirectorBackColor,
        /// ReceiverDirectorText, ReceiverDirectorTextColor, ReceiverDirectorIcon,
        /// ReceiverDirectorIconColor, ReceiverDirectorSelectCommand and
        /// ReceiverDirectorToggleCommand, so a misspelt prefix leaves every one at its default.
        /// </summary>
        private View CreateApproverRow(string prefix)
        {
            var row = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            row.SetBinding(VisualElement.BackgroundColorProperty, prefix + "BackColor");

            // Tapping the row runs the select command, while the icon in the second column carries
            // its own toggle command.
            var selectTap = new TapGestureRecognizer();
            selectTap.SetBinding(TapGestureRecognizer.CommandProperty, prefix + "SelectCommand");
            row.GestureRecognizers.Add(selectTap);

            var text = new Label { VerticalOptions = LayoutOptions.Center };
            text.SetBinding(Label.TextProperty, prefix + "Text");
            text.SetBinding(Label.TextColorProperty, prefix + "TextColor");
            row.Children.Add(text, 0, 0);

            var icon = new Label { VerticalOptions = LayoutOptions.Center };
            // The icon binds the same back color as the row so that it blends into the row.
            icon.SetBinding(VisualElement.BackgroundColorProperty, prefix + "BackColor");
            icon.SetBinding(Label.TextProperty, prefix + "Icon");
            icon.SetBinding(Label.TextColorProperty, prefix + "IconColor");

            var toggleTap = new TapGestureRecognizer();
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, prefix + "ToggleCommand");
            icon.GestureRecognizers.Add(toggleTap);
            row.Children.Add(icon, 1, 0);

            return row;
        }

        private View CreateActionBar()
        {
            var actionBar = new StackLayout();
            // The whole bar is hidden while ReadOnly is true, whatever the add and edit flags say.
            actionBar.SetBinding(VisualElement.IsVisibleProperty, "ReadOnly", converter: new InvertedBoolConverter());

            // Starts hidden and falls back to hidden once neither trigger matches; either IsEdit
            // or IsAdd being true shows Save and Cancel.
            var saveCancelBar = new Grid
            {
                IsVisible = false,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            saveCancelBar.Triggers.Add(new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsEdit"),
                Value = true,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            saveCancelBar.Triggers.Add(new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsAdd"),
                Value = true,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });

            var saveButton = new Button { Text = "Save" };
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
            saveCancelBar.Children.Add(saveButton, 0, 0);

            var cancelButton = new Button { Text = "Cancel" };
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            saveCancelBar.Children.Add(cancelButton, 1, 0);

            actionBar.Children.Add(saveCancelBar);

            var addButton = new Button { Text = "Add" };
            // In add mode Add and the Save/Cancel pair are shown together.
            addButton.SetBinding(VisualElement.IsVisibleProperty, "IsAdd");
            addButton.SetBinding(Button.CommandProperty, "AddCommand");
            actionBar.Children.Add(addButton);

            var editButton = new Button { Text = "Edit" };
            // With IsEdit false and IsAdd false, only Edit is visible; once IsEdit turns true Edit
            // hides and Save/Cancel appears.
            editButton.SetBinding(VisualElement.IsVisibleProperty, "IsEdit", converter: new InvertedBoolConverter());
            editButton.SetBinding(Button.CommandProperty, "EditCommand");
            actionBar.Children.Add(editButton);

            return actionBar;
        }
    }
}
