/*
 * Formats dates for bindings in one fixed layout and reads that same layout back. Subclasses
 * change only Format, as DateConverter does to show the date alone, and both directions follow the
 * override.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace MobileTAv4.Converters
{
    /// <summary>
    /// Shows a date and time as dd/MM/yyyy HH:mm; null shows as an empty text.
    /// </summary>
    public class DateTimeConverter : IValueConverter
    {
        protected virtual string Format => "dd/MM/yyyy HH:mm";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DateTime dateTime:
                    return dateTime.ToString(Format);
                case DateTimeOffset dateTimeOffset:
                    return dateTimeOffset.ToString(Format);
                // Text is read in the invariant culture and rewritten in Format. Text that does
                // not parse falls to the default case and is shown unchanged.
                case string text when DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed):
                    return parsed.ToString(Format);
                default:
                    return value?.ToString() ?? string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact Format layout is read back. Anything else, including null, gives null
            // instead of throwing.
            return DateTime.TryParseExact(value as string, Format, CultureInfo.CurrentCulture, DateTimeStyles.None, out var parsed) ? (object)parsed : null;
        }
    }
}
