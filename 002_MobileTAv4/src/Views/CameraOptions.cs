namespace MobileTAv4.Views
{
    /// <summary>
    /// Rear is zero, so an unassigned CameraOptions reads as Rear.
    /// </summary>
    public enum CameraOptions
    {
        Rear,
        Front
    }
}
