/*
 * Gives each native cell view of the draggable list an ItemDragListener. Each listener's position
 * changes are forwarded to a DraggableViewCell through RaisePosionChange.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Views.View;

namespace MobileTAv4.Droid.Renderers
{
    public class DragAndDropViewCellRenderer : ViewCellRenderer
    {
        /// <summary>
        /// Static: the parent list of the most recently built cell, set to the dragged list when a
        /// drag starts.
        /// </summary>
        public static Xamarin.Forms.ListView element { get; set; }

        protected override Android.Views.View GetCellCore(Xamarin.Forms.Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
        {
            // The base cell is cast to ViewGroup and back to View.
            var baseCell = (Android.Views.View)(base.GetCellCore(item, convertView, parent, context) as ViewGroup);

            var listener = new ItemDragListener(baseCell);

            // Every listener this renderer creates reports to the same handler.
            listener.PositionChanged += ItemDrag_PositionChanged;
            
            baseCell.SetOnDragListener(listener);
            // Each built cell overwrites _viewCell, so this renderer raises every listener's
            // position change on the cell it built last.
            _viewCell = item as MobileTAv4.Helpers.DraggableViewCell;
            // The cast assumes the cell's parent is a ListView.
            element = (Xamarin.Forms.ListView)item.Parent;
            return baseCell;
        }
        private MobileTAv4.Helpers.DraggableViewCell _viewCell;
        private void ItemDrag_PositionChanged(object sender, MobileTAv4.Helpers.ChangePosition e)
        {
            // Nothing is raised when the last built cell was not a DraggableViewCell.
            if (_viewCell != null)
            {
                _viewCell.RaisePosionChange(e);
            }
        }
    }
}
