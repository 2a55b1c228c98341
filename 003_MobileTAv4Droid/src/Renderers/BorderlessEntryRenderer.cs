/*
 * Gives the BorderlessEntry's native Android text field a transparent background, which removes
 * its default underline. Before that, it writes the field's current padding to the console.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.BorderlessEntry), typeof(MobileTAv4.Droid.Renderers.BorderlessEntryRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class BorderlessEntryRenderer : EntryRenderer
    {
        public BorderlessEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // If the base created no native control, nothing is styled or logged.
            if (Control != null)
            {
                // Logs the padding in pixels, in left, top, right, bottom order. It runs before
                // the background is swapped.
                System.Console.Write("Padding = " + String.Format("{0},{1},{2},{3}", Control.PaddingLeft, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom));

                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
        }

    }
}
