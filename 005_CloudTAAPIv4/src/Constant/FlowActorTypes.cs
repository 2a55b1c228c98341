/*
 * Numbers flow actor roles 1 to 3; the default value 0 has no name.
 */
namespace CloudTAAPIv4.Constant
{
    public enum FlowActorTypes
    {
        Submitter = 1,
        Agent = 2,
        Approver = 3
    }
}
