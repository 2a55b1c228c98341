/*
 * Numbers notification sources 0 to 8. Announcement shares 0 with System and ClockingTransaction
 * shares 2 with Clocking, so ToString on 0 or 2 may return either name.
 */
namespace CloudTAAPIv4.Constant
{
    public enum NotificationSourceType
    {
        System = 0,
        FlowAction = 1,
        Clocking = 2,
        Signup = 3,
        MailConfirmation = 4,
        ResetPassword = 5,
        Attendance = 6,
        ProjectWorkItemStatus = 7,
        ServiceRequestStatus = 8,
        Announcement = System, ClockingTransaction = Clocking
    }
}
