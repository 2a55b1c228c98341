/*
 * Starts an Android drag when a row of a DraggableListView is long-pressed. The long press stores
 * the row in the static getselectedItem and maps the list's native id to its ItemsSource in the
 * static ListMap. It also points DragAndDropViewCellRenderer.element at this list, so drag
 * listeners find the dragged data through these statics. The row view and its item also travel
 * with the drag as a TemporalObject local state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Android.Widget.ListView;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Helpers.DraggableListView), typeof(MobileTAv4.Droid.Renderers.DragAndDropListViewRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class DragAndDropListViewRenderer : ListViewRenderer, AdapterView.IOnItemLongClickListener
    {
        /// <summary>
        /// This field is static and shared by all instances, so it holds the list view of whichever
        /// renderer attached or was long-pressed last.
        /// </summary>
        internal static Android.Widget.ListView _listView;
        internal static DragItem getselectedItem;
        public DragAndDropListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                // Registers this renderer for long presses on the list's rows.
                Control.OnItemLongClickListener = this;

                // The hash code becomes the view id, which is the key used in ListMap.
                Control.Id = Control.GetHashCode();
                _listView = Control;
            }
        }

        public bool OnItemLongClick(AdapterView parent, View view, int position, long id)
        {
            _listView = Control;
            // The cast requires ItemsSource to implement IList, and the id is used as an index
            // into it.
            var item = ((IList)Element.ItemsSource)[(int)id];
            // The position is made relative to the data rows: with one header view, row 3 is
            // stored as 2.
            getselectedItem = new DragItem(NormalizeListPosition(position), view, item);

            // The map is rebuilt on each drag, so it holds only this list's entry.
            ListMap = new Dictionary<string, IList>();
            ListMap.Add(Control.Id.ToString(), (IList)Element.ItemsSource);
            // The drag listeners read and rebind the dragged list, not the one built last.
            DragAndDropViewCellRenderer.element = Element;

            var shadowData = new TemporalObject(view, item);
            var dataClip = ClipData.NewPlainText(string.Empty, string.Empty);
            var shadowBuilder = new View.DragShadowBuilder(view);
            // Flags of 0 keep the drag within this app, with the payload carried as local state.
            // Returning true consumes the long press.
            view.StartDrag(dataClip, shadowBuilder, shadowData, 0);
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (Control != null)
            {
                // Removes this list's entry, keyed by the same id text used when the drag started.
                ListMap.Remove(Control.Id.ToString());
            }

            base.Dispose(disposing);
        }

        private int GetListPositionForView(View view)
        {
            return NormalizeListPosition(_listView.GetPositionForView(view));
        }

        /// <summary>
        /// Subtracts the header row count of the shared _listView, not necessarily this renderer's
        /// own list.
        /// </summary>
        private int NormalizeListPosition(int position)
        {
            return position - _listView.HeaderViewsCount;
        }

        /// <summary>
        /// Maps a list view's id, as text, to its items.
        /// </summary>
        internal static Dictionary<string, IList> ListMap = new Dictionary<string, IList>();

    }
    /// <summary>
    /// Drag local state that pairs the dragged row view with its data item. It derives from
    /// Java.Lang.Object so it can pass through the Android drag API.
    /// </summary>
    public class TemporalObject : Java.Lang.Object
    {
        public object Item { get; private set; }
        public View View { get; private set; }

        public TemporalObject(View v, object i)
        {
            View = v;
            Item = i;
        }
    }
}
