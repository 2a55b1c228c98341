/*
 * Numbers attendance notification subtypes: DailyShift is 0 and the default, WeeklyShift is 1.
 */
namespace CloudTAAPIv4.Constant
{
    public enum NotificationAttendanceSubType
    {
        DailyShift = 0,
        WeeklyShift = 1
    }
}
