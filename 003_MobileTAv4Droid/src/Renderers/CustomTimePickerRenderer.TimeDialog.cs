/*
 * Takes the hour and minute picked in the Android time dialog, writes them to the Forms element's
 * Time, clears its focus, then copies the same value into customTimePicker.GetTime.
 */
using Android.App;
using Android.Content;
using MobileTAv4.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MobileTAv4.Droid.Renderers
{
    /// <summary>
    /// The time dialog's handling of CustomTimePickerRenderer.
    /// </summary>
    public partial class CustomTimePickerRenderer : TimePickerDialog.IOnTimeSetListener
    {
        CustomTimePicker customTimePicker;

        IElementController ElementController => Element as IElementController;
        void TimePickerDialog.IOnTimeSetListener.OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            // The dialog gives no seconds, so they are fixed at zero: hourOfDay 14 and minute 5
            // give 14:05:00.
            var time = new TimeSpan(hourOfDay, minute, 0);
            ElementController.SetValueFromRenderer(Xamarin.Forms.TimePicker.TimeProperty, time);
            // IsFocused is read-only, so it is reset through its property key.
            ElementController.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            Control.ClearFocus();
            customTimePicker.GetTime = time;
        }
    }
}
