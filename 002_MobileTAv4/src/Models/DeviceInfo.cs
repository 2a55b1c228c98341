/*
 * Holds the identity and notification details of a device, and compares two such records field by
 * field to detect any change.
 */
namespace MobileTAv4.Models
{
    public class DeviceInfo
    {
        public string DeviceId { get; set; }
        public string Model { get; set; }
        public string DeviceName { get; set; }
        public string Platform { get; set; }
        public string OSVersion { get; set; }
        public string NotificationToken { get; set; }

        //since ios notification token can be changed over time
        public bool IsPropertyChanged(DeviceInfo nDevice)
        {
            // True when any of the six string fields differs; string comparison is ordinal and
            // case-sensitive, and null differs from an empty string.
            return (nDevice.DeviceId != DeviceId ||
                nDevice.Model != Model ||
                nDevice.DeviceName != DeviceName ||
                nDevice.Platform != Platform ||
                nDevice.OSVersion != OSVersion ||
                nDevice.NotificationToken != NotificationToken);
        }
    }
}
