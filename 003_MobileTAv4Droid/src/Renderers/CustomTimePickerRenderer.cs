using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MobileTAv4;
using MobileTAv4.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Rect = Android.Graphics.Rect;
using TextAlignment = Android.Views.TextAlignment;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Helpers.CustomTimePicker), typeof(MobileTAv4.Droid.Renderers.CustomTimePickerRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    public partial class CustomTimePickerRenderer : TimePickerRenderer
    {
        Context _context;

        public CustomTimePickerRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);
            // The cast holds for the registered CustomTimePicker type. When NewElement is null on
            // detach, the earlier element stays stored.
            if (e.NewElement != null)
            {
                customTimePicker = (CustomTimePicker)e.NewElement;
            }

            EditText dummy = new EditText(_context);

            if (Control == null)
            {
                return;
            }

            Control.Typeface = dummy.Typeface;
            Control.TextAlignment = TextAlignment.Center;
            // Unlike the picker renderers, this sets horizontal gravity as well as the text
            // alignment.
            Control.Gravity = GravityFlags.CenterHorizontal;
            Control.SetTextSize(ComplexUnitType.Sp, 16);
            // Sp units follow the user's font-size setting, and single-line keeps the time on one
            // row.
            Control.SetSingleLine(true);
        }

        protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            // Focus requests and gaining focus both click the control, which opens the time
            // dialog.
            Control.PerformClick();
            base.OnFocusChangeRequested(sender, e);
        }

        /// <summary>
        /// Only gaining focus clicks; losing focus goes straight to the base.
        /// </summary>
        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            if (gainFocus)
                Control.PerformClick();
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
        }

    }
}
