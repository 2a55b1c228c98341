namespace MobileTAv4.Views
{
    /// <summary>
    /// Values of GPSClockingPageData.FaceVerificationMode, the face check the server asks for
    /// (1 is the Azure Face API, 2 is Luxand).
    /// </summary>
    public static class FaceVerificationMode
    {
        public const int Luxand = 2;
    }
}
