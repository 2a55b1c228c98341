using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MobileTAv4;
using MobileTAv4.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Rect = Android.Graphics.Rect;
using TextAlignment = Android.Views.TextAlignment;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.CustomPicker), typeof(MobileTAv4.Droid.Renderers.CustomPicker2Renderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class CustomPicker2Renderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        private Context _context;

        public CustomPicker2Renderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Only the typeface of this EditText is used.
            EditText dummy = new EditText(_context);

            if (Control == null)
            {
                return;
            }

            Control.Typeface = dummy.Typeface;
            Control.TextAlignment = TextAlignment.Center;
            // Sp units scale with the user's font-size setting, so 16 is not a fixed pixel size.
            Control.SetTextSize(ComplexUnitType.Sp, 16);
            // Single-line keeps a long item from wrapping onto a second row.
            Control.SetSingleLine(true);

            var _alignment = Element;
            // Element is typed as Picker, so the type test comes before reading DisplayTextAlign.
            // TextAlign values other than Left and Right keep the gravity the base set.
            if (_alignment is CustomPicker)
            {
                if ((_alignment as CustomPicker).DisplayTextAlign == CustomPicker.TextAlign.Left)
                {
                    Control.Gravity = GravityFlags.Left;
                }
                else if ((_alignment as CustomPicker).DisplayTextAlign == CustomPicker.TextAlign.Right)
                {
                    Control.Gravity = GravityFlags.Right;
                }
            }
        }

        /// <summary>
        /// Only delegates to the base, so a focus request does not open the item list.
        /// </summary>
        protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            base.OnFocusChangeRequested(sender, e);
        }

        /// <summary>
        /// Gaining focus also goes straight to the base, with no click.
        /// </summary>
        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
        }

    }
}
