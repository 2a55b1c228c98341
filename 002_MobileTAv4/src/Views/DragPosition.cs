/*
 * Lists three drag positions; an unassigned value reads as Full.
 */
namespace MobileTAv4.Views
{
    public enum DragPosition
    {
        Full,
        Half,
        Hide
    }
}
