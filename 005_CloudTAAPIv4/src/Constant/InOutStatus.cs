/*
 * Numbers in/out statuses 0 to 7, with NoStatus as 0 and the default value.
 */
namespace CloudTAAPIv4.Constant
{
    public enum InOutStatus
    {
        NoStatus = 0,
        Complete = 1,
        Incomplete = 2,
        LateEarly = 3,
        Leave = 4,
        LeaveRequest = 5,
        Onsite = 6,
        OnsiteRequest = 7
    }
}
