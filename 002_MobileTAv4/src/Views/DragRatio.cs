/*
 * Lists two drag ratios; Full is zero, so it is the default.
 */
namespace MobileTAv4.Views
{
    public enum DragRatio
    {
        Full,
        Half
    }
}
