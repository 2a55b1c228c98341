namespace MobileTAv4.Views
{
    /// <summary>
    /// Rear is zero, so an unassigned CameraOptions reads as Rear. Back is another name for Rear.
    /// </summary>
    public enum CameraOptions
    {
        Rear,
        Front,
        Back = Rear
    }
}
