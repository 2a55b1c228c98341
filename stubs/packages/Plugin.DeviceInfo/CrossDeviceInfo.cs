// Stand-in for Plugin.DeviceInfo (package Xam.Plugin.DeviceInfo, not served here): the device facts App
// reads. They are settable so the device stand-in can describe the phone it plays.
using System;
using System.Threading;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android,
        iOS,
        Unknown
    }

    public interface IDeviceInfo
    {
        string Id { get; }
        string Model { get; }
        string DeviceName { get; }
        Platform Platform { get; }
        string Version { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        static readonly Lazy<DeviceInfoImplementation> implementation =
            new Lazy<DeviceInfoImplementation>(() => new DeviceInfoImplementation(), LazyThreadSafetyMode.PublicationOnly);

        public static bool IsSupported => true;

        public static IDeviceInfo Current => implementation.Value;

        /// <summary>The implementation behind Current, for the device stand-in to set.</summary>
        public static DeviceInfoImplementation Implementation => implementation.Value;
    }

    public class DeviceInfoImplementation : IDeviceInfo
    {
        public string Id { get; set; } = "standin-device-0001";
        public string Model { get; set; } = "Stand-in";
        public string DeviceName { get; set; } = "Stand-in phone";
        public Platform Platform { get; set; } = Platform.Android;
        public string Version { get; set; } = "10";
    }
}
