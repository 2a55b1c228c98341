/*
 * Removes the default background and underline of the BorderlessEditor's native Android editor by
 * painting it transparent. This happens once, when the renderer is first attached.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.BorderlessEditor), typeof(MobileTAv4.Droid.Renderers.BorderlessEditorRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class BorderlessEditorRenderer : EditorRenderer
    {
        public BorderlessEditorRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            // This branch runs only when no element was attached before, so the background is
            // replaced once per renderer and not on each later element swap.
            if (e.OldElement == null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
        }
    }
}
