/*
 * Numbers device types 0 to 4; PB7 is 0 here but 5 in DeviceModels.
 */
namespace CloudTAAPIv4.Constant
{
    public enum DeviceTypes
    {
        PB7 = 0,
        Anviz = 1,
        BLE = 2,
        Wifi = 3,
        SmartDevice = 4
    }
}
