/*
 * Numbers device models 1 to 8; the default value 0 has no name here.
 */
namespace CloudTAAPIv4.Constant
{
    public enum DeviceModels
    { 
        AnvizC2Pro = 1,
        AnvizOA1000 = 2,
        BLE = 3,
        Wifi = 4,
        PB7 = 5,
        SmartDevice = 6,
        AnvizFaceDeep = 7,
        AnvizFaceDeepIRT = 8
    }
}
