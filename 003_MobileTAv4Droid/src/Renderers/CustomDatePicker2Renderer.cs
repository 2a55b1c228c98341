using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util;
using MobileTAv4.Views;
using System;
using System.ComponentModel;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Rect = Android.Graphics.Rect;
using TextAlignment = Android.Views.TextAlignment;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.CustomDatePicker), typeof(MobileTAv4.Droid.Renderers.CustomDatePicker2Renderer))]
namespace MobileTAv4.Droid.Renderers
{
    public class CustomDatePicker2Renderer : DatePickerRenderer
    {
        /// <summary>
        /// Holds the attached element. PropertyChanged_Change reads its Date, so it is set before
        /// that handler is wired.
        /// </summary>
        Xamarin.Forms.DatePicker getDate;
        private Context _context;
        public CustomDatePicker2Renderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            // Created only so its typeface can be copied onto the date field.
            EditText dummy = new EditText(_context);

            if (Control == null)
            {
                return;
            }

            Control.Typeface = dummy.Typeface;
            Control.TextAlignment = TextAlignment.Center;
            Control.SetTextSize(ComplexUnitType.Sp, 16);
            Control.SetSingleLine(true);
            // Keeps the native field from taking keyboard focus itself, so no cursor or keyboard
            // appears. The dialog opens through clicks instead.
            Control.Focusable = false;

            getDate = e.NewElement;

            if (getDate != null)
            {
                string lang = App.GetLang();
                CultureInfo ci = new CultureInfo(lang);
                // With a language of "en-US" the pattern is M/d/yyyy; with "de-DE" it is
                // dd.MM.yyyy. A language string that is not a culture name makes CultureInfo
                // throw.
                Control.Text = getDate.Date.ToString(ci.DateTimeFormat.ShortDatePattern, ci);
                Control.TextLocale = new Java.Util.Locale(lang);
                // Every property change of the element, whatever its name, re-formats the text.
                getDate.PropertyChanged += new PropertyChangedEventHandler(PropertyChanged_Change);
            }

            var _alignment = Element;
            // Only a CustomDatePicker carries DisplayTextAlign. TextAlign values other than Left
            // and Right leave gravity as the base set it.
            if (_alignment is CustomDatePicker)
            {
                if ((_alignment as CustomDatePicker).DisplayTextAlign == CustomDatePicker.TextAlign.Left)
                {
                    Control.Gravity = GravityFlags.Left;
                }
                else if ((_alignment as CustomDatePicker).DisplayTextAlign == CustomDatePicker.TextAlign.Right)
                {
                    Control.Gravity = GravityFlags.Right;
                }
            }
        }

        /// <summary>
        /// A programmatic focus request first clicks the field, which opens the date dialog, and
        /// then lets the base handle the request.
        /// </summary>
        protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            Control.PerformClick();
            base.OnFocusChangeRequested(sender, e);
        }

        /// <summary>
        /// Gaining focus, for example through focus navigation, also opens the dialog. Losing focus
        /// only goes to the base.
        /// </summary>
        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect)
        {
            if (gainFocus)
                Control.PerformClick();
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rebuilds the text from getDate's Date and the app language as it is now, so a language
        /// change shows up on the element's next property change.
        /// </summary>
        void PropertyChanged_Change(object sender, System.EventArgs e)
        {
            if (Control != null)
                if (getDate != null)
                {
                    string lang = App.GetLang();
                    CultureInfo ci = new CultureInfo(lang);
                    Control.Text = getDate.Date.ToString(ci.DateTimeFormat.ShortDatePattern, ci);
                    Control.TextLocale = new Java.Util.Locale(lang);
                }
        }

        /// <summary>
        /// Lets callers open the date dialog directly, the same way the focus handlers do.
        /// </summary>
        public void Click()
        {
            // This performs a click event.
            Control.PerformClick();
        }
    }
}
