/*
 * Mirrors a shared OverlayView's opacity, background colour, shape and visibility onto a
 * NativeOverlayView on Android. The native view is created only when no control exists yet. All
 * four values are copied whenever a new element is attached. After that, each property change
 * copies just the one matching value.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using MobileTAv4.Overlay;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Overlay.OverlayView), typeof(MobileTAv4.Droid.Renderers.Overlay.OverlayViewRenderer))]
namespace MobileTAv4.Droid.Renderers.Overlay
{
    public class OverlayViewRenderer : ViewRenderer<OverlayView, NativeOverlayView>
    {
        public OverlayViewRenderer(Context context) 
          : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<OverlayView> e)
        {
            base.OnElementChanged(e);

            // A native view already in place is reused for a new element rather than rebuilt.
            if (Control == null)
            {
                SetNativeControl(new NativeOverlayView(Context, false));
            }

            // Nothing is copied when the element is detached and NewElement is null.
            if (e.NewElement != null)
            {
                Control.Opacity = (float)Element.OverlayOpacity;
                Control.ShowOverlay = Element.ShowOverlay;
                // The Forms colour is converted to an Android colour before it is assigned.
                Control.OverlayBackgroundColor = Element.OverlayBackgroundColor.ToAndroid();
                Control.Shape = Element.Shape;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Each branch returns after one copy, and any other property name changes nothing on
            // the native view.
            if (e.PropertyName == OverlayView.OverlayOpacityProperty.PropertyName)
            {
                Control.Opacity = (float)Element.OverlayOpacity;
                return;
            }
            else if (e.PropertyName == OverlayView.OverlayBackgroundColorProperty.PropertyName)
            {
                Control.OverlayBackgroundColor = Element.OverlayBackgroundColor.ToAndroid();
                return;
            }
            else if (e.PropertyName == OverlayView.ShapeProperty.PropertyName)
            {
                Control.Shape = Element.Shape;
                return;
            }
            else if (e.PropertyName == OverlayView.ShowOverlayProperty.PropertyName)
            {
                Control.ShowOverlay = Element.ShowOverlay;
                return;
            }
        }
    }
}
