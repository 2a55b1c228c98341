// Stand-in for ContextMenu's SideActionBarCell (package Xamarin.Forms.ContextMenu, not served here). There
// is no swipe to reveal: the row shows its Content with the context actions (ContextTemplate) beside it.
using Xamarin.Forms;

namespace ContextMenu
{
    public class SideActionBarCell : ViewCell
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(SideActionBarCell), null,
            propertyChanged: (b, o, n) => ((SideActionBarCell)b).Compose());
        public static readonly BindableProperty ContextTemplateProperty = BindableProperty.Create(nameof(ContextTemplate), typeof(DataTemplate), typeof(SideActionBarCell), null,
            propertyChanged: (b, o, n) => ((SideActionBarCell)b).Compose());

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public DataTemplate ContextTemplate { get => (DataTemplate)GetValue(ContextTemplateProperty); set => SetValue(ContextTemplateProperty, value); }

        void Compose()
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Padding = 0 };
            if (Content != null)
            {
                Content.HorizontalOptions = LayoutOptions.FillAndExpand;
                row.Children.Add(Content);
            }
            if (ContextTemplate?.CreateContent() is View actions)
                row.Children.Add(actions);
            View = row;
        }
    }
}
