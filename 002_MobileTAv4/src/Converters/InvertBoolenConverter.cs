using System;
using System.Globalization;

using Xamarin.Forms;

namespace MobileTAv4.Converters
{
    /// <summary>
    /// True becomes false and false becomes true, both ways. A value that is not a bool reads as
    /// false, so it becomes true.
    /// </summary>
    public class InvertBoolenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
