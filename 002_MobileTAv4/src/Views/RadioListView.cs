/*
 * A Xamarin.Forms ListView subclass whose empty constructor adds nothing.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class RadioListView : ListView
    {
        public RadioListView()
        {
        }
    }
}
