using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// A toolbar item whose icon is a FontAwesome key (see IconImage). A hidden item is taken out
    /// of its page's ToolbarItems and put back when it is shown again.
    /// </summary>
    public class IconToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty ToolbarIconProperty =
            BindableProperty.Create(nameof(ToolbarIcon), typeof(string), typeof(IconToolbarItem), null, propertyChanged: OnIconChanged);

        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconToolbarItem), Color.Default, propertyChanged: OnIconChanged);

        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(IconToolbarItem), true, propertyChanged: OnIsVisibleChanged);

        Page _page;

        public string ToolbarIcon
        {
            get { return (string)GetValue(ToolbarIconProperty); }
            set { SetValue(ToolbarIconProperty, value); }
        }

        public Color IconColor
        {
            get { return (Color)GetValue(IconColorProperty); }
            set { SetValue(IconColorProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        static void OnIconChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (IconToolbarItem)bindable;
            item.IconImageSource = IconImage.CreateSource(item.ToolbarIcon, item.IconColor, 24d);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (Parent is Page page)
            {
                _page = page;
                if (!IsVisible)
                {
                    // Not while the page is still adding the item to its ToolbarItems.
                    Device.BeginInvokeOnMainThread(UpdateVisibility);
                }
            }
        }

        static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Later, not while the page is handing its binding context down its ToolbarItems.
            Device.BeginInvokeOnMainThread(((IconToolbarItem)bindable).UpdateVisibility);
        }

        void UpdateVisibility()
        {
            if (_page == null)
            {
                return;
            }

            // The page is kept, because taking the item out of ToolbarItems clears its Parent.
            if (IsVisible && !_page.ToolbarItems.Contains(this))
            {
                _page.ToolbarItems.Add(this);
            }
            else if (!IsVisible && _page.ToolbarItems.Contains(this))
            {
                _page.ToolbarItems.Remove(this);
            }
        }
    }
}
