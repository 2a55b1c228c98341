/*
 * Declares a Frame subclass whose constructor adds no behaviour.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class CustomFrame : Frame
    {
        public CustomFrame()
        {

        }
    }
}
