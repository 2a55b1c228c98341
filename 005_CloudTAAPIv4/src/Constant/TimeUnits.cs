/*
 * Numbers time units 1 to 3; the default value 0 has no name.
 */
namespace CloudTAAPIv4.Constant
{
    public enum TimeUnits
    {
        Days = 1,
        Hours = 2,
        Minutes = 3
    }
}
