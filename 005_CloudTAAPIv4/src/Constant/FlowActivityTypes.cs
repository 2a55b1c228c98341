/*
 * Numbers four flow activities 1 to 4; the verb aliases share them, and Complete and Accepted both
 * equal Approved.
 */
namespace CloudTAAPIv4.Constant
{
    public enum FlowActivityTypes
    {
        Submitted = 1,
        Approved = 2,
        Rejected = 3,
        Canceled = 4,
        Create = Submitted, Submit = Submitted, Approve = Approved, Complete = Approved, Accepted = Approved, Reject = Rejected, Cancel = Canceled
    }
}
