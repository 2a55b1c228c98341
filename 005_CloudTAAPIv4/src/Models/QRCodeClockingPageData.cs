using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Server time for QR clocking, given both as local time and with its offset.
    /// </summary>
    public class QRCodeClockingPageData
    {
        /// <summary>
        /// server now (local time)
        /// </summary>
        public DateTime ServerLocalTime { get; set; }

        /// <summary>
        /// server now (UTC)
        /// </summary>
        public DateTimeOffset ServerLocalTimeOffset { get; set; }

        /// <summary>
        /// QrCode Mode
        /// </summary>
        public int QRCodeMode { get; set; }
        /// <summary>
        /// QRCode Time Generation Offset
        /// </summary>
        public int QRCodeOffset { get; set; }
    }
}
