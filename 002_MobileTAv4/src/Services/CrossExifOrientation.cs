namespace MobileTAv4.Services
{
    /// <summary>
    /// EXIF orientation tag values. The shared code names them by corner (TopLeft ...), the
    /// platform code by rotation (ExifOrientation0 ...); both names stand for the same value.
    /// </summary>
    public enum CrossExifOrientation
    {
        Undefined = 0,
        TopLeft = 1,
        BottomRight = 3,
        TopRight = 6,
        BottomLeft = 8,

        ExifOrientationUnknown = Undefined,
        ExifOrientation0 = TopLeft,
        ExifOrientation90 = TopRight,
        ExifOrientation180 = BottomRight,
        ExifOrientation270 = BottomLeft
    }
}
