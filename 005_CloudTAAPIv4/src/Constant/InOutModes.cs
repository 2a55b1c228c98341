/*
 * Numbers in/out modes 0 to 2, with UNASSIGNED as 0 and the default.
 */
namespace CloudTAAPIv4.Constant
{
    public enum InOutModes
    {
        UNASSIGNED = 0,
        IN = 1,
        OUT = 2
    }
}
