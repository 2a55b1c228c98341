/*
 * A time picker subclass whose GetTime setter stores a nullable time and raises TimeSelected
 * whenever a non-null value is assigned.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    public class CustomTimePicker : TimePicker
    {
        public event EventHandler<TimeSpan> TimeSelected;

        TimeSpan? getTime;
        public TimeSpan? GetTime
        {
            set
            {
                getTime = value;
                if (getTime.HasValue) TimeSelected?.Invoke(this, getTime.Value);
            }
            get { return getTime; }
        }
    }
}
