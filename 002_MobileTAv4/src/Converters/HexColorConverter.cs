using System;
using System.Globalization;

using Xamarin.Forms;

namespace MobileTAv4.Converters
{
    /// <summary>
    /// A hex colour text ("#00a000") becomes its Color; an empty value gives Color.Default.
    /// </summary>
    public class HexColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var hex = value as string;
            return string.IsNullOrEmpty(hex) ? Color.Default : Color.FromHex(hex);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
