/*
 * Lists five ways to add a device; an unassigned value reads as Anviz.
 */
namespace MobileTAv4.Models
{
    public enum AddDeviceParam
    {
        Anviz,
        Pair,
        BLE,
        WiFi,
        SmartDevice
    }
}
