using System;

namespace MobileTAv4.Helpers
{
    /// <summary>
    /// Byte counts shown in a larger unit, e.g. 1572864.ToSizeString(SizeUnits.MB) is "1.50".
    /// </summary>
    public static class SizeExtension
    {
        public enum SizeUnits
        {
            Byte, KB, MB, GB, TB
        }

        public static string ToSizeString(this long value, SizeUnits unit)
        {
            return (value / Math.Pow(1024, (int)unit)).ToString("0.00");
        }
    }
}
