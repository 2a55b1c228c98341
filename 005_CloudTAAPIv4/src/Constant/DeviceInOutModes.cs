/*
 * Numbers device direction modes 1 to 4; the default value 0 has no name.
 */
namespace CloudTAAPIv4.Constant
{   
    public enum DeviceInOutModes
    {
        IN = 1,
        OUT = 2,
        INOUT = 3,
        AUTO = 4
    }
}
