// Stand-in for Plugin.BLE (package Plugin.BLE, not served here): the Bluetooth state and the scanning
// adapter the beacon code uses. There is no radio: the device stand-in sets the state and may announce
// devices through BluetoothLEImplementation / AdapterImplementation.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions
{
    public enum BluetoothState
    {
        Unknown,
        Unavailable,
        Unauthorized,
        TurningOn,
        On,
        TurningOff,
        Off
    }

    public enum AdvertisementRecordType
    {
        ManufacturerSpecificData = 0xFF
    }

    public class AdvertisementRecord
    {
        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public AdvertisementRecordType Type { get; private set; }
        public byte[] Data { get; private set; }
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    public class BluetoothStateChangedArgs : System.EventArgs
    {
        public BluetoothStateChangedArgs(BluetoothState oldState, BluetoothState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public BluetoothState OldState { get; }
        public BluetoothState NewState { get; }
    }

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; set; }
    }
}

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        IReadOnlyList<AdvertisementRecord> AdvertisementRecords { get; }
    }

    public interface IAdapter
    {
        bool IsScanning { get; }
        int ScanTimeout { get; set; }

        event EventHandler<DeviceEventArgs> DeviceAdvertised;
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler ScanTimeoutElapsed;

        Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default(CancellationToken));
        Task StopScanningForDevicesAsync();
    }

    public interface IBluetoothLE
    {
        BluetoothState State { get; }
        bool IsAvailable { get; }
        bool IsOn { get; }
        IAdapter Adapter { get; }

        event EventHandler<BluetoothStateChangedArgs> StateChanged;
    }
}

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        static readonly Lazy<BluetoothLEImplementation> implementation =
            new Lazy<BluetoothLEImplementation>(() => new BluetoothLEImplementation(), LazyThreadSafetyMode.PublicationOnly);

        public static IBluetoothLE Current => implementation.Value;

        /// <summary>The implementation behind Current, for the device stand-in to drive.</summary>
        public static BluetoothLEImplementation Implementation => implementation.Value;
    }

    public class BluetoothLEImplementation : IBluetoothLE
    {
        BluetoothState state = BluetoothState.On;

        public BluetoothState State => state;
        public bool IsAvailable => state != BluetoothState.Unavailable;
        public bool IsOn => state == BluetoothState.On;
        public IAdapter Adapter { get; } = new AdapterImplementation();

        public event EventHandler<BluetoothStateChangedArgs> StateChanged;

        /// <summary>Switches the phone's Bluetooth (the device stand-in's part); raises StateChanged.</summary>
        public void SetState(BluetoothState newState)
        {
            var old = state;
            state = newState;
            if (old != newState)
                StateChanged?.Invoke(this, new BluetoothStateChangedArgs(old, newState));
        }
    }

    public class AdapterImplementation : IAdapter
    {
        public bool IsScanning { get; private set; }
        public int ScanTimeout { get; set; } = 10000;

        public event EventHandler<DeviceEventArgs> DeviceAdvertised;
        public event EventHandler<DeviceEventArgs> DeviceDiscovered;
        public event EventHandler ScanTimeoutElapsed;

        /// <summary>
        /// Plugin.BLE stops scanning after ScanTimeout milliseconds and applies the service and
        /// device filters. This stub ignores every argument, starts no timer and completes at once,
        /// so scanning lasts until StopScanningForDevicesAsync or RaiseScanTimeoutElapsed is
        /// called.
        /// </summary>
        public Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            IsScanning = true;
            return Task.CompletedTask;
        }

        public Task StopScanningForDevicesAsync()
        {
            IsScanning = false;
            return Task.CompletedTask;
        }

        /// <summary>A device heard while scanning (the device stand-in's part).</summary>
        public void RaiseDeviceAdvertised(IDevice device)
        {
            if (!IsScanning)
                return;
            DeviceAdvertised?.Invoke(this, new DeviceEventArgs { Device = device });
            // Both events fire on every call, even for a device already reported. In Plugin.BLE,
            // DeviceDiscovered comes only the first time a device is seen during a scan.
            DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = device });
        }

        /// <summary>The scan period ending (the device stand-in's part).</summary>
        public void RaiseScanTimeoutElapsed()
        {
            IsScanning = false;
            ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
