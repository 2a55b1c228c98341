/*
 * Two plain data holders: one pairs an old and a new position, the other carries five doubles set
 * through its constructor yet still writable afterwards.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class ChangePosition
    {
        public double OldPosition { get; set; }
        public double NewPosition { get; set; }
    }

    public class DragEventArgs
    {
        /// <summary>
        /// All five parameters are doubles, so a call site that swaps two of them still compiles
        /// but fills the wrong properties.
        /// </summary>
        public DragEventArgs(double px, double py, double tx, double ty, double rt)
        {
            X = px;
            Y = py;
            TotalX = tx;
            TotalY = ty;
            Ratio = rt;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double TotalX { get; set; }
        public double TotalY { get; set; }
        public double Ratio { get; set; }
    }
}
