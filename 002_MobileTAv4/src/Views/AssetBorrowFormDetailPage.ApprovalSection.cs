/*
 * Builds the approval part of the borrow form detail page in code rather than XAML.
 * CreateApprovalSection stacks three approver rows and then the action bar. Every control is bound
 * by property-path strings, so all data and commands come from the page's BindingContext and no
 * state is kept here. Rows given a select command are wrapped in a tappable Frame whose visibility
 * follows IsTypeIn.
 */
namespace MobileTAv4.Views
{
  using System.ComponentModel;
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;
  using MobileTAv4.ViewModels;

    public partial class AssetBorrowFormDetailPage : ContentPage
    {
      private View CreateApprovalSection()
      {
         var section = new StackLayout();
         // The officer row passes no select path, so it comes back as a bare grid: it stays
         // visible whatever IsTypeIn is, and it has no select tap.
         section.Children.Add(CreateApproverRow(
            "OfficerText", "OfficerTextColor", "OfficerBackColor",
            "OfficerIcon", "OfficerIconColor", "OfficerToggleCommand"));
         section.Children.Add(CreateApproverRow(
            "HeadOfficerText", "HeadOfficerTextColor", "HeadOfficerBackColor",
            "HeadOfficerIcon", "HeadOfficerIconColor", "HeadOfficerToggleCommand",
            "HeadOfficerSelectCommand"));
         section.Children.Add(CreateApproverRow(
            "HeadOfficerGAText", "HeadOfficerGATextColor", "HeadOfficerGABackColor",
            "HeadOfficerGAIcon", "HeadOfficerGAIconColor", "HeadOfficerGAToggleCommand",
            "HeadOfficerGASelectCommand"));
         // The action bar is added last, so it sits below the approver rows.
         section.Children.Add(CreateActionBar());
         return section;
      }

      /// <summary>
      /// The path arguments are bound against the inherited BindingContext, so each one must name a
      /// view-model member for that part of the row to update. A row gets a select tap only when
      /// selectCommandPath is supplied.
      /// </summary>
      private View CreateApproverRow(string textPath, string textColorPath, string backColorPath,
         string iconPath, string iconColorPath, string toggleCommandPath, string selectCommandPath = null)
      {
         var textLabel = new Label { VerticalOptions = LayoutOptions.Center };
         textLabel.SetBinding(Label.TextProperty, textPath);
         textLabel.SetBinding(Label.TextColorProperty, textColorPath);
         textLabel.SetBinding(VisualElement.BackgroundColorProperty, backColorPath);

         var iconLabel = new Label { VerticalOptions = LayoutOptions.Center };
         iconLabel.SetBinding(Label.TextProperty, iconPath);
         iconLabel.SetBinding(Label.TextColorProperty, iconColorPath);
         // Tapping the icon label runs the toggle command for this approver.
         var toggleTap = new TapGestureRecognizer();
         toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, toggleCommandPath);
         iconLabel.GestureRecognizers.Add(toggleTap);

         // The star column gives the text all the remaining width, and the auto column is just
         // wide enough for the icon.
         var row = new Grid
         {
            ColumnDefinitions =
            {
               new ColumnDefinition { Width = GridLength.Star },
               new ColumnDefinition { Width = GridLength.Auto }
            }
         };
         row.Children.Add(textLabel, 0, 0);
         row.Children.Add(iconLabel, 1, 0);

         // Without a select command, the grid is returned as it is, with no wrapper.
         if (selectCommandPath == null)
            return row;

         // With zero padding and no shadow, the frame adds no visible border. It only carries the
         // select tap and the visibility binding.
         var frame = new Frame { Padding = 0, HasShadow = false, Content = row };
         frame.SetBinding(VisualElement.IsVisibleProperty, "IsTypeIn");
         // It uses the same background path as the text label, so the whole frame shows the same
         // tint.
         frame.SetBinding(VisualElement.BackgroundColorProperty, backColorPath);
         var selectTap = new TapGestureRecognizer();
         selectTap.SetBinding(TapGestureRecognizer.CommandProperty, selectCommandPath);
         frame.GestureRecognizers.Add(selectTap);
         return frame;
      }

      private View CreateActionBar()
      {
         var savePanel = new StackLayout { Orientation = StackOrientation.Horizontal };
         // The save/cancel panel is hidden when ReadOnly is true. It is shown again by either
         // IsEdit or IsAdd.
         savePanel.Triggers.Add(new DataTrigger(typeof(StackLayout))
         {
            Binding = new Binding("ReadOnly"),
            Value = true,
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
         });
         savePanel.Triggers.Add(new DataTrigger(typeof(StackLayout))
         {
            Binding = new Binding("IsEdit"),
            Value = true,
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
         });
         savePanel.Triggers.Add(new DataTrigger(typeof(StackLayout))
         {
            Binding = new Binding("IsAdd"),
            Value = true,
            Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
         });

         var saveButton = new Button { Text = "Save" };
         saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
         var cancelButton = new Button { Text = "Cancel" };
         cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
         savePanel.Children.Add(saveButton);
         savePanel.Children.Add(cancelButton);

         var addButton = new Button { Text = "Add" };
         // Add appears only in add mode.
         addButton.SetBinding(VisualElement.IsVisibleProperty, "IsAdd");
         addButton.SetBinding(Button.CommandProperty, "AddCommand");

         var editButton = new Button { Text = "Edit" };
         // Edit is shown only while IsEdit is false. This keeps it hidden once editing has
         // started.
         editButton.SetBinding(VisualElement.IsVisibleProperty, "IsEdit", converter: new Xamarin.CommunityToolkit.Converters.InvertedBoolConverter());
         editButton.SetBinding(Button.CommandProperty, "EditCommand");

         var bar = new StackLayout();
         // The whole bar is hidden while ReadOnly is true, which covers the panel's own ReadOnly
         // trigger.
         bar.SetBinding(VisualElement.IsVisibleProperty, "ReadOnly", converter: new Xamarin.CommunityToolkit.Converters.InvertedBoolConverter());
         bar.Children.Add(savePanel);
         bar.Children.Add(addButton);
         bar.Children.Add(editButton);
         return bar;
      }
  }
}
