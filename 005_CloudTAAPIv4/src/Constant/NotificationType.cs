/*
 * Two notification types: InformationOnly equals Notify (0) and Navigation equals Proceed (1).
 */
namespace CloudTAAPIv4.Constant
{
    public enum NotificationType
    {
        Notify = 0,
        Proceed = 1,
        InformationOnly = Notify, Navigation = Proceed
    }
}
