/*
 * Numbers flow types 1 to 5, with All as 0 and the default.
 */
namespace CloudTAAPIv4.Constant
{
    public enum FlowTypes
    {
        All = 0,
        Onsite = 1,
        TimeEntry = 2,
        Overtime = 3,
        Leave = 4,
        MoveShift = 5
    }
}
