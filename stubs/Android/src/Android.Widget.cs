// Stands in for Android.Widget of Mono.Android as 003 calls it: TextView/EditText (text, typeface,
// size, gravity), Toast (shown in the log), ListView with its adapters and long-click listener,
// FrameLayout and TimePicker.
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public Typeface Typeface { get; set; } = Typeface.Default;
        public float TextSize { get; private set; } = 14;
        public GravityFlags Gravity { get; set; } = GravityFlags.Left;
        public Java.Util.Locale TextLocale { get; set; }
        public bool SingleLine { get; private set; }

        /// <summary>
        /// The unit is ignored and the size kept as given; Android converts it by the unit, so
        /// TextSize there reads in pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        public void SetSingleLine(bool singleLine) => SingleLine = singleLine;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        public string Text { get; private set; }
        public ToastLength Duration { get; private set; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
            => new Toast { Text = text, Duration = duration };

        public void Show() => Log.Info("Toast", Text);
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context)
        {
        }
    }

    public interface IListAdapter
    {
    }

    public interface IWrapperListAdapter : IListAdapter
    {
        IListAdapter WrappedAdapter { get; }
    }

    public class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public virtual void NotifyDataSetChanged()
        {
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public IOnItemLongClickListener OnItemLongClickListener { get; set; }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        public int HeaderViewsCount { get; set; }

        /// <summary>The position of the row that holds the view, or -1.</summary>
        public int GetPositionForView(View view)
        {
            // Returns the child index; Android adds the first visible position to it, so the
            // results differ once a list scrolls.
            for (var v = view; v != null; v = v.Parent as View)
                if (v.Parent == this)
                    for (var i = 0; i < ChildCount; i++)
                        if (GetChildAt(i) == v)
                            return i;
            return -1;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
