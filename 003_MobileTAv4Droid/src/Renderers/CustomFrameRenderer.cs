/*
 * Gives the CustomFrame a fixed elevation of 20 so it casts a shadow. The elevation is applied
 * when an element attaches and again whenever a property named "Elevation" changes.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Android.Animation;
using AndroidX.Core.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.CustomFrame), typeof(MobileTAv4.Droid.Renderers.CustomFrameRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class CustomFrameRenderer : Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer
    {
        public CustomFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            UpdateElevation();
        }

        void UpdateElevation()
        {
            // An empty StateListAnimator stops state animations, such as on press, from replacing
            // the elevation set below.
            Control.StateListAnimator = new Android.Animation.StateListAnimator();
            // The same value goes on both the renderer view and its Control. It is in pixels and
            // is not read from the element.
            ViewCompat.SetElevation(this, 20);
            ViewCompat.SetElevation(Control, 20);
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "Elevation")
            {
                UpdateElevation();
            }
        }
    }
}
