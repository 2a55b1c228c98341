/*
 * ChangePosition carries an old and a new position, and DraggableViewCell passes one to
 * PositionChanged subscribers through RaisePosionChange, which does nothing when no handler is
 * attached.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    public class ChangePosition
    {
        public int OldPosition { get; set; }
        public int NewPosition { get; set; }
    }

    public class DraggableViewCell : ViewCell
    {
        public event EventHandler<ChangePosition> PositionChanged;

        public void RaisePosionChange(ChangePosition changePosition)
            => PositionChanged?.Invoke(this, changePosition);
    }
}
