/*
 * Binding converters that turn picture data and clocking device types into images for views. Both
 * are one-way and throw if a binding writes back.
 */
using System;
using System.Globalization;
using System.IO;
using CloudTAAPIv4.Constant;
using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    /// <summary>
    /// Picture bytes, or picture text in base64, to an image; nothing gives the generic profile
    /// picture.
    /// </summary>
    public class ImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The stream factory makes a new MemoryStream over the same bytes on each call, so the
            // image can be loaded again. An empty array falls through to the default picture.
            if (value is byte[] bytes && bytes.Length > 0)
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            // Any other value is handled as base64 text. Null, non-string or unreadable values
            // give profile_generic.png.
            return Utility.ImageBase64toImageSource(value as string, "profile_generic.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A clocking device type (DeviceTypes) to the picture of that device.
    /// </summary>
    public class DeviceTypeImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed int matches, so a boxed DeviceTypes value or any other type gives null
            // and no image.
            if (!(value is int type))
                return null;
            switch ((DeviceTypes)type)
            {
                case DeviceTypes.BLE:
                    return ImageSource.FromFile("beacon2.png");
                case DeviceTypes.Wifi:
                    return ImageSource.FromFile("Wifi.png");
                // Any other int, including one with no DeviceTypes member, shows the PB7 picture.
                default:
                    return ImageSource.FromFile("PB7.png");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
