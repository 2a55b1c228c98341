/*
 * Builds the template that shows each action item as a styled label inside a padding-free
 * ContentView that fills the row, and holds two shared bounds for the remark entry.
 */
using MobileTAv4.Models;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class HistoryLeavePage : ContentPage, IPageManager
    {
        /// <summary>
        /// Both bounds are static and shared by every page instance; they differ only in Y, 0.1
        /// when focused against 0.5 when not.
        /// </summary>
        static Xamarin.Forms.Rectangle _focusRemarkEntryBound = new Rectangle(0.5, 0.1f, 250, 170);
        static Xamarin.Forms.Rectangle _unfocusRemarkEntryBound = new Rectangle(0.5, 0.5, 250, 170);

        DataTemplate CreateActionItemTemplate()
        {
            // The factory runs for each created view, so every item gets its own label.
            return new DataTemplate(() =>
            {
                var label = new Label();
                object style;
                // The page's own resources are searched before the application's; if neither has
                // the key, the label keeps its default style.
                if (Resources != null && Resources.TryGetValue("ListViewMidLabel", out style))
                    label.Style = (Style)style;
                else if (Application.Current != null && Application.Current.Resources.TryGetValue("ListViewMidLabel", out style))
                    label.Style = (Style)style;
                // Binding to "." makes the whole item the label's text.
                label.SetBinding(Label.TextProperty, ".");

                return new ContentView
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = label
                };
            });
        }
    }
}
