/*
 * Renders RadioListView as the standard Android list, with its vertical scroll bar hidden once the
 * native list exists.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.RadioListView), typeof(MobileTAv4.Droid.Renderers.RadioListViewRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class RadioListViewRenderer : ListViewRenderer
    {
        Context _context;
        public RadioListViewRenderer(Context context) : base(context)
        {
            _context = context;
        }
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            // Control can still be null after base handling, and the setting is skipped in that
            // case.
            if (Control != null)
            {
                Control.VerticalScrollBarEnabled = false;
            }
        }

    }
}
