/*
 * Numbers mask detection results 0 to 2, with NoMask as 0 and the default.
 */
namespace CloudTAAPIv4.Constant
{
    public enum MaskStatus
    {
        NoMask = 0,
        WearingMask = 1,
        NotDetect = 2
    }
}
