/*
 * Builds the page's content in code: a scrolling list of tappable asset menu entries with a
 * translucent loading overlay stacked on top. BuildLayout creates each entry through
 * CreateMenuItem, passing names of the page's own properties as binding paths. It then makes the
 * page its own binding context, so those paths resolve against its flags, commands and IsLoading.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class AssetMenuPage : ContentPage
    {
        #region Layout
        /// <summary>
        /// Root container holding the menu and the overlay, both sized to fill it.
        /// </summary>
        AbsoluteLayout absLayout;
        ContentView loading_layout;

        // builds the menu of asset programs and the loading overlay
        private void BuildLayout()
        {
            // Entries appear top to bottom in the order added; nameof keeps each flag and command
            // path in step if those properties are renamed.
            var menu = new StackLayout { Padding = new Thickness(10), Spacing = 10 };
            menu.Children.Add(CreateMenuItem("Asset Search", nameof(AssetSearchVisible), nameof(AssetSearchCommand)));
            menu.Children.Add(CreateMenuItem("Asset Counting", nameof(AssetCountingVisible), nameof(AssetCountingCommand)));
            menu.Children.Add(CreateMenuItem("Asset Counting Report", nameof(AssetCountingReportVisible), nameof(AssetCountingReportCommand)));
            menu.Children.Add(CreateMenuItem("Asset Requisition", nameof(AssetRequisitionFormVisible), nameof(AssetRequisitionCommand)));
            menu.Children.Add(CreateMenuItem("Asset Borrow", nameof(AssetBorrowFormVisible), nameof(AssetBorrowFormCommand)));
            menu.Children.Add(CreateMenuItem("Asset Return Form", nameof(AssetReturnFormVisible), nameof(AssetReturnFormCommand)));
            menu.Children.Add(CreateMenuItem("Asset Transfer", nameof(AssetTransferVisible), nameof(AssetTransferCommand)));
            menu.Children.Add(CreateMenuItem("Asset Return", nameof(AssetReturnVisible), nameof(AssetReturnCommand)));
            menu.Children.Add(CreateMenuItem("Asset Maintenance", nameof(AssetMaintainanceFromVisible), nameof(AssetMaintenanceFormCommand)));
            menu.Children.Add(CreateMenuItem("Asset Write Off", nameof(AssetWriteOffVisible), nameof(AssetWriteOffCommand)));
            var scroll = new ScrollView { Content = menu };

            var indicator = new ActivityIndicator { Color = Color.White };
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(IsLoading));
            indicator.SetBinding(VisualElement.IsVisibleProperty, nameof(IsLoading));
            // Black at 40% opacity, shown only while IsLoading is true; the indicator inside runs
            // under the same condition.
            loading_layout = new ContentView
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.4),
                Content = indicator
            };
            loading_layout.SetBinding(VisualElement.IsVisibleProperty, nameof(IsLoading));

            absLayout = new AbsoluteLayout();
            // Rectangle (0,0,1,1) with AbsoluteLayoutFlags.All is proportional: origin at the top
            // left, width and height 100% of the parent.
            AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);
            absLayout.Children.Add(scroll);
            AbsoluteLayout.SetLayoutBounds(loading_layout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(loading_layout, AbsoluteLayoutFlags.All);
            // Added after the scroll view, so it is drawn above the menu.
            absLayout.Children.Add(loading_layout);

            // Bindings set earlier have no source until this line; they resolve once the context
            // is assigned.
            BindingContext = this;
            Content = absLayout;
        }

        // one entry of the menu, bound to its visible flag and its command
        private View CreateMenuItem(string title, string visiblePath, string commandPath)
        {
            var label = new Label { Text = title, VerticalOptions = LayoutOptions.Center };
            var item = new Frame { Padding = new Thickness(15), Content = label };
            // The flag drives IsEnabled, not IsVisible, so the entry stays in the list either way.
            item.SetBinding(VisualElement.IsEnabledProperty, visiblePath);

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            item.GestureRecognizers.Add(tap);

            // Bound to the same flag as the frame, so the text follows the frame's enabled state.
            label.SetBinding(VisualElement.IsEnabledProperty, visiblePath);
            return item;
        }
        #endregion
    }
}
