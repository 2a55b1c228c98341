/*
 * Supports drag-and-drop reordering of rows in Android ListViews behind Xamarin.Forms lists, and
 * registers DragAndDropViewCellRenderer for DraggableViewCell cells. A listener is bound to one
 * row view. On a drop it reads the dragged row and item from the drag's local state and finds the
 * source and target ListViews. It looks up their backing lists in
 * DragAndDropListViewRenderer.ListMap by view Id, moves the items, rebinds the Forms element's
 * ItemsSource and refreshes both adapters. It then raises PositionChanged with the old and new
 * positions. InsertOntoView and its helpers compute header-adjusted positions and animate a row's
 * vertical offset, and DragItem carries a dragged row's view, data item and indices.
 */
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.OS;
using Java.Lang;
using Xamarin.Forms;
using Android.Widget;
using Android.Runtime;
using View = Android.Views.View;
using ListView = Android.Widget.ListView;
using Xamarin.Forms.Platform.Android;
using System.Collections;
using MobileTAv4.Helpers;
[assembly: ExportRenderer(typeof(DraggableViewCell),
    typeof(MobileTAv4.Droid.Renderers.DragAndDropViewCellRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class ItemDragListener : Java.Lang.Object, View.IOnDragListener
    {
        /// <summary>
        /// The row view this listener was created for; its position in the target list becomes the
        /// drop index, whichever view receives the event.
        /// </summary>
        View associatedView;
        /// <summary>
        /// Starts with an empty handler, so raising the event never finds it null.
        /// </summary>
        public event EventHandler<ChangePosition> PositionChanged = delegate { };
        private List<View> _translatedItems = new List<View>();
        public ItemDragListener(View view)
        {
            associatedView = view;
        }
        /// <summary>
        /// Snapshot of the element's ItemsSource taken when a drag starts; left as it was when that
        /// source is empty.
        /// </summary>
        IEnumerable lst { get; set; }
        /// <summary>
        /// Returns true for every action, which keeps this view receiving the rest of the drag's
        /// events.
        /// </summary>
        public bool OnDrag(View v, DragEvent e)
        {
            // Handles each of the expected events.
            ChangePosition cp = null;
            switch (e.Action)
            {
                case DragAction.Started:
                    // ItemsSource must be an ICollection here or the cast throws.
                    if (((ICollection)DragAndDropViewCellRenderer.element.ItemsSource).Count!=0) {
                        lst = DragAndDropViewCellRenderer.element.ItemsSource;
                    }
                    break;
                // Applies a gray tint to the View to indicate that it can accept data.
                case DragAction.Entered:
                    v.SetBackgroundColor(Android.Graphics.Color.Gray);
                    break;
                // Removes the tint.
                case DragAction.Exited:
                    v.SetBackgroundColor(Android.Graphics.Color.Transparent);
                    break;
                // Handles the dropped data
                case DragAction.Drop:
                    var selectedItemPosition = DragAndDropListViewRenderer.getselectedItem;
                    v.SetBackgroundColor(Android.Graphics.Color.Transparent);
                    var state = (TemporalObject)e.LocalState; // Get the VIEW (ROW)  and object that was dragged
                    var v1 = state.View;
                    var v1object = state.Item;

                    var owner = (ListView)v1.Parent;  // Parent list Ownter
                    var owneradapter = owner.Adapter is IWrapperListAdapter ?
                            ((IWrapperListAdapter)owner.Adapter).WrappedAdapter as BaseAdapter : (BaseAdapter)owner.Adapter;
                    // The drop target sits two levels below its ListView, hence Parent.Parent,
                    // while the dragged row's direct parent is its list.
                    var v2Parent = (ListView)v.Parent.Parent;
                    var newOwneradapter = owner.Adapter is IWrapperListAdapter ?
                           ((IWrapperListAdapter)v2Parent.Adapter).WrappedAdapter as BaseAdapter : (BaseAdapter)owner.Adapter;
                    int sourceIndex = owner.GetPositionForView(v1);  // get current item position
                    int destIndex = v2Parent.GetPositionForView(associatedView); // get new item position
                    // Both lists must be registered in ListMap under their ListView Id as a
                    // string; otherwise nothing moves, but PositionChanged is still raised below.
                    if(DragAndDropListViewRenderer.ListMap.ContainsKey(owner.Id.ToString()))
                    {
                    if(DragAndDropListViewRenderer.ListMap.ContainsKey(v2Parent.Id.ToString()))
                    {
                    var sourceList = DragAndDropListViewRenderer.ListMap[owner.Id.ToString()];
                    var destList = DragAndDropListViewRenderer.ListMap[v2Parent.Id.ToString()];
                        // Skips a drop onto the same row of the same list.
                        if (!owner.Equals(v2Parent) || sourceIndex != destIndex)
                            {
                                if (sourceList.Contains(v1object))
                                {
                                    // The items at both positions are captured before any removal
                                    // shifts the list. For example, with sourceIndex 2 and
                                    // destIndex 4, object1 is sourceList[1] and object2 is
                                    // destList[3].
                                    var object1 = sourceList[sourceIndex - 1];
                                    var object2 = destList[destIndex - 1];
                                    // Within one list these steps amount to a swap: [A,B,C,D,E]
                                    // with sourceIndex 2, destIndex 4 and B dragged gives object1
                                    // B and object2 D, and after the removes and inserts the list
                                    // is [A,D,C,B,E].
                                    sourceList.Remove(v1object);  // remove this item from source list
                                    destList.Insert(destIndex - 1, v1object);  // Add this object at specific location  in the destination list
                                    destList.Remove(object1);
                                    destList.Insert(destIndex - 1, object1);

                                    destList.Remove(object2);
                                    sourceList.Insert(sourceIndex - 1, object2);  // Add this object at specific location  in the source list
                                    // Setting null first makes the Forms element rebind even when
                                    // destList is the instance it already holds, since an equal
                                    // value raises no change.
                                    DragAndDropViewCellRenderer.element.ItemsSource = null;
                                    DragAndDropViewCellRenderer.element.ItemsSource = destList;
                                }
                                newOwneradapter.NotifyDataSetChanged();
                                owneradapter.NotifyDataSetChanged();
                            }

                        }
                    }

                    cp = new ChangePosition();
                    cp.OldPosition = sourceIndex;
                    cp.NewPosition = destIndex;
                    PositionChanged?.Invoke(this, cp);
                    break;
            }
            
            return true;
        }
        /// <summary>
        /// Returns the row's list position shifted by one when the row is already translated (down
        /// adds one, up subtracts one). It then animates the row by one dragged-row height over 100
        /// ms toward the dragged item's index. Example: position 3 translated down gives 4, and
        /// with item.Index 1 the direction is -1, so the row moves up.
        /// </summary>
        int InsertOntoView(View view, DragItem item)
        {
            var originalPosition = GetListPositionForView(view);

            if (view.TranslationY > 0)
                originalPosition++;
            else if (view.TranslationY < 0)
                originalPosition--;

            var direction = item.Index > originalPosition ? 1 : -1;
            var toPositionY = view.TranslationY + (direction * item.View.Height);
            var animation = ObjectAnimator.OfFloat(view, "TranslationY",
                view.TranslationY, toPositionY);
            animation.SetDuration(100);
            animation.Start();

            return originalPosition;
        }
        int GetListPositionForView(View view)
        {
            return NormalizeListPosition(DragAndDropListViewRenderer._listView.
                GetPositionForView(view));
        }
        /// <summary>
        /// Subtracts header rows so positions index the data; with one header, list position 3
        /// becomes 2.
        /// </summary>
        int NormalizeListPosition(int position)
        {
            return position - DragAndDropListViewRenderer._listView.HeaderViewsCount;
        }
    }

    /// <summary>
    /// Index can change during a drag while OriginalIndex keeps the value given at construction.
    /// </summary>
    public class DragItem : Java.Lang.Object
    {

     public DragItem(int index, View view, object dataItem)
        {
            this.Index = this.OriginalIndex = index;
            this.View = view;
            this.Item = dataItem;
        }


      public int Index { get; set; }
        public int OriginalIndex { get; }
        public object Item { get; }
        public  View View { get; }

    }
}
