/*
 * Scans for Bluetooth LE advertisements through Plugin.BLE and turns iBeacon packets into ranging
 * and region enter/leave events for the shared IBeaconManager interface, registered with the
 * Xamarin.Forms DependencyService. One adapter scan serves both modes: ranging listens to
 * DeviceDiscovered and raises DidRangeBeacons for matching beacons, while monitoring listens to
 * DeviceAdvertised, records each matched region with a last-seen time and raises RegionEntered
 * once per entry. A one-second timer raises RegionLeft for regions that have been silent longer
 * than the ping interval. Scanning restarts after every 30-second timeout while either region list
 * is non-empty, and stops only when both lists are empty.
 */
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using MobileTAv4.Services.BeaconServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MobileTAv4.Droid.Services.BeaconServices;

[assembly: Dependency(typeof(BeaconManager))]
namespace MobileTAv4.Droid.Services.BeaconServices
{
    public class BeaconManager : IBeaconManager
    {
        public bool IsBluetoothEnabled { get; private set; }
        public bool IsRanging { get; internal set; }
        public bool IsMonitoring { get; internal set; }
        public bool IsInitialized { get; internal set; }
        public event EventHandler<MonitoredRegionEventArgs> RegionEntered;
        public event EventHandler<MonitoredRegionEventArgs> RegionLeft;
        public event EventHandler<RangedRegionEventArgs> DidRangeBeacons;

        /// <summary>
        /// Regions whose beacons are reported through DidRangeBeacons, matched by case-insensitive
        /// UUID plus exact Major and Minor.
        /// </summary>
        private List<XRegion> ragingRegions = new List<XRegion>();
        private List<XRegion> monitorRegions = new List<XRegion>();
        /// <summary>
        /// Monitored regions currently counted as entered, each with the time its beacon was last
        /// heard; a region appears here at most once because a repeat sighting only refreshes
        /// LastPing.
        /// </summary>
        private List<XRegionCache> enteredRegions = new List<XRegionCache>();
        /// <summary>
        /// True while the region-left timer runs; the stop methods clear it so the timer callback
        /// returns false and the timer ends on its next tick.
        /// </summary>
        bool _IsMonitoringRegionLeft = false;
        /// <summary>
        /// Seconds without an advertisement after which an entered region counts as left.
        /// </summary>
        int _requirePingInterval = 3;
        readonly IBluetoothLE _ble;

        /// <summary>
        /// Serialises the two advertisement handlers so region lookups and enteredRegions updates
        /// do not interleave.
        /// </summary>
        object IBeaconManagerLock = new object();

        readonly IAdapter adapter;
        public BeaconManager()
        {
            _ble = CrossBluetoothLE.Current;
            adapter = CrossBluetoothLE.Current.Adapter;
            // Scans end after 30,000 ms, and Adapter_ScanTimeoutElapsed then restarts them while
            // regions remain.
            adapter.ScanTimeout = 30000;
            adapter.ScanTimeoutElapsed += Adapter_ScanTimeoutElapsed;
            IsInitialized = true;


            CheckBluetooth();
        }

        private void CheckBluetooth()
        {
            // Any state other than On counts as disabled.
            IsBluetoothEnabled = _ble.State == BluetoothState.On;

            if (!IsBluetoothEnabled)
            {
                System.Console.WriteLine($"Bluetooth not powered on, current status: {_ble.State}");
            }
            else
            {
                System.Console.WriteLine($"Bluetooth status: {_ble.State}");
            }

            // Keeps IsBluetoothEnabled in step with later adapter state changes; the handler is
            // attached once, from the constructor.
            _ble.StateChanged += (sender, e) =>
            {
                if (e.NewState != BluetoothState.On)
                {
                    System.Console.WriteLine($"Bluetooth not powered on, current status: {e.NewState}");
                    IsBluetoothEnabled = false;
                }
                else
                {
                    System.Console.WriteLine($"Bluetooth status: {e.NewState}");
                    IsBluetoothEnabled = true;
                }
            };
        }

        private async void Adapter_ScanTimeoutElapsed(object sender, EventArgs e)
        {
            await adapter.StopScanningForDevicesAsync();

            // Restarts only if ranging or monitoring still has regions, so scanning runs in
            // back-to-back 30-second cycles until both lists are empty.
            if ((ragingRegions != null && ragingRegions.Count > 0) || (monitorRegions != null && monitorRegions.Count > 0))
            {
                await adapter.StartScanningForDevicesAsync();  // there is no-advertisement filter
            }
        }

        private void Adapter_DeviceDiscovered(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs e)
        {
            lock (IBeaconManagerLock)
            {
                if (e.Device != null)
                {
                    var device = e.Device;

                    // Takes the first manufacturer-specific advertisement record, or null when the
                    // device advertises none.
                    byte[] data = device?.AdvertisementRecords?.Any(x => x.Type == AdvertisementRecordType.ManufacturerSpecificData) == true
                       ? device?.AdvertisementRecords?.First(x => x.Type == AdvertisementRecordType.ManufacturerSpecificData)?.Data
                       : null;

                    if (data != null && IsIBeaconPacket(data))
                    {

                        var iBeacon = Parse(data, e.Device.Rssi, e.Device.Name);
                        // UUIDs are compared lower-cased because Parse produces lower-case Guid
                        // text, so a region UUID written in upper case still matches.
                        if (iBeacon != null && ragingRegions.Any(x => x.UUID.ToLower() == iBeacon.UUID.ToLower() && x.Major == iBeacon.Major && x.Minor == iBeacon.Minor))
                        {
                            // Raises one event per sighting, carrying the first matching region
                            // and a single-beacon array.
                            DidRangeBeacons?.Invoke(sender, new RangedRegionEventArgs(ragingRegions.First(
                                x => x.UUID.ToLower() == iBeacon.UUID.ToLower() && x.Major == iBeacon.Major && x.Minor == iBeacon.Minor)
                                , new[] { iBeacon }));
                        }

                    }
                }
            }

        }
        private void Adapter_DeviceAdvertised(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs e)
        {
            lock (IBeaconManagerLock)
            {
                if (e.Device != null)
                {
                    var device = e.Device;
                    byte[] data = device?.AdvertisementRecords?.Any(x => x.Type == AdvertisementRecordType.ManufacturerSpecificData) == true
                        ? device?.AdvertisementRecords?.First(x => x.Type == AdvertisementRecordType.ManufacturerSpecificData)?.Data
                        : null;

                    if (data != null && IsIBeaconPacket(data))
                    {
                        var iBeacon = Parse(data, e.Device.Rssi, e.Device.Name);
                        if (iBeacon != null && monitorRegions.Any(x => x.UUID.ToLower() == iBeacon.UUID.ToLower() && x.Major == iBeacon.Major && x.Minor == iBeacon.Minor))
                        {

                            // A region already entered only gets its LastPing refreshed, so
                            // RegionEntered fires once per entry while the timer keeps seeing the
                            // beacon as present.
                            if (enteredRegions != null && enteredRegions.Count > 0)
                            {
                                var ch = enteredRegions.FirstOrDefault(x => x.Region.UUID.ToLower() == iBeacon.UUID.ToLower() && x.Region.Major == iBeacon.Major && x.Region.Minor == iBeacon.Minor);
                                if (ch != null)
                                {
                                    ch.LastPing = DateTimeOffset.UtcNow;
                                    return;
                                }
                            }
                            var region = monitorRegions.First(
                                                  x => x.UUID.ToLower() == iBeacon.UUID.ToLower() && x.Major == iBeacon.Major && x.Minor == iBeacon.Minor);
                            var xRegionCache = new XRegionCache()
                            {
                                Region = region,
                                LastPing = DateTimeOffset.UtcNow
                            };
                            // Also locks enteredRegions because the region-left timer, which runs
                            // outside IBeaconManagerLock, removes entries from this list under
                            // that lock.
                            lock (enteredRegions)
                            {
                                enteredRegions.Add(xRegionCache);
                                RegionEntered?.Invoke(sender, new MonitoredRegionEventArgs(region));
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Requires at least 25 bytes because Parse reads up to index 24, and requires the first
        /// two bytes to be 0x4C 0x00.
        /// </summary>
        bool IsIBeaconPacket(byte[] data)
        {
            // check if the data is valid for Apple's iBeacon protocol
            if (data.Length < 25)
                return false;
            if (data[0] != 0x4C || data[1] != 0x00)
            {
                return false;
            }
            return true;
        }

        XBeacon Parse(byte[] data, int rssi, string name)
        {

            // Bytes 4 through 19 become 32 hex digits once BitConverter's dashes are removed, and
            // the Guid constructor parses them in that order.
            string proximity = BitConverter.ToString(data, 4, 16).Replace("-", string.Empty);

            Guid uuid = new Guid(proximity);

            // Major and minor are stored big-endian; reversing the two bytes lets BitConverter
            // read them on a little-endian runtime, so bytes 0x01 0x02 give 258.
            ushort major = BitConverter.ToUInt16(data.Skip(20).Take(2).Reverse().ToArray(), 0);
            ushort minor = BitConverter.ToUInt16(data.Skip(22).Take(2).Reverse().ToArray(), 0);
            // The measured power byte is signed, so 0xC5 becomes -59 rather than 197.
            sbyte power = (sbyte)data[24];
            double distance = CalculateAccuracy((int)power, rssi);

            return new XBeacon(uuid.ToString(), major, minor, distance, rssi);
        }

        /// <summary>
        /// Estimates distance from the ratio of received RSSI to calibrated transmit power, both
        /// normally negative. With txpower -59: rssi -59 gives ratio 1 and 0.89976 + 0.111 = 1.011;
        /// rssi -70 gives ratio 1.186 and about 3.47; rssi -30 gives ratio 0.508 and 0.508^10 ≈
        /// 0.0011. A txpower of 0 with negative RSSI yields positive infinity.
        /// </summary>
        private double CalculateAccuracy(int txpower, double rssi)
        {

            double ratio = rssi * 1.0 / txpower;

            if (ratio < 1.0)
            {

                return Math.Pow(ratio, 10);

            }
            else
            {
                double accuracy = (0.89976) * Math.Pow(ratio, 7.7095) + 0.111;

                return accuracy;

            }
        }
        /// <summary>
        /// Initialize, authorization and the background settings throw NotSupportedException here;
        /// the constructor already sets IsInitialized.
        /// </summary>
        public void Initialize(object applicationContext)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the live list rather than a copy; StartMonitoring(List) and StopMonitoring()
        /// replace the field, after which an earlier returned reference no longer reflects changes.
        /// </summary>
        public IReadOnlyList<XRegion> GetMonitoredRegions()
        {
            if (monitorRegions == null)
                return new List<XRegion>();
            return monitorRegions;
        }
        public IReadOnlyList<XRegion> GetRangedRegions()
        {
            if (ragingRegions == null)
                return new List<XRegion>();
            return ragingRegions;
        }

        public Task<bool> RequestAuthorizationAsync()
        {
            throw new NotSupportedException();
        }

        public void SetBackgroundMode(bool enable)
        {
            throw new NotSupportedException();
        }

        public void SetBackgroundScanPeriod(long? msBetween, long? msScan)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Appends one region and starts scanning if the adapter is idle; the returned scan task is
        /// not awaited.
        /// </summary>
        public void StartMonitoring(XRegion region)
        {
            if (monitorRegions == null)
            {
                monitorRegions = new List<XRegion>();
            }
            monitorRegions.Add(region);
            adapter.DeviceAdvertised += Adapter_DeviceAdvertised;

            if (!adapter.IsScanning)
                adapter.StartScanningForDevicesAsync();
            IsMonitoring = true;
            // Starts the one-second region-left timer unless it is already running.
            StartMonitoringRegionLeft();
        }

        /// <summary>
        /// Replaces the whole monitored set with a copy of regions, unlike the single-region
        /// overload, which appends.
        /// </summary>
        public void StartMonitoring(List<XRegion> regions)
        {
            monitorRegions = new List<XRegion>();
            foreach (var item in regions)
            {
                monitorRegions.Add(item);
            }
            adapter.DeviceAdvertised += Adapter_DeviceAdvertised;
            if (!adapter.IsScanning)
                adapter.StartScanningForDevicesAsync();
            IsMonitoring = true;
            StartMonitoringRegionLeft();
        }

        private void StartMonitoringRegionLeft()
        {
            if (_IsMonitoringRegionLeft)
                return;
            _IsMonitoringRegionLeft = true;
            // Each second, entries whose LastPing is more than _requirePingInterval seconds old
            // raise RegionLeft and are removed; a beacon last heard at 10.0 s and checked at 13.5
            // s gives 3.5 > 3, so its region is left.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                var nowTime = DateTimeOffset.UtcNow;
                // Where is lazy, so this query is evaluated inside the lock below, with the same
                // nowTime that RemoveAll uses, keeping the reported and removed sets equal.
                var removedRegions = enteredRegions?.Where(x => (nowTime - x.LastPing).TotalSeconds > _requirePingInterval);
                if (removedRegions != null)
                {
                    lock (enteredRegions)
                    {
                        foreach (var regionCach in removedRegions)
                        {
                            RegionLeft?.Invoke(this, new MonitoredRegionEventArgs(regionCach.Region));
                        }
                        enteredRegions.RemoveAll(x => (nowTime - x.LastPing).TotalSeconds > _requirePingInterval);
                    }
                }
                // Returning false ends the Device.StartTimer loop once a stop call has cleared the
                // flag.
                return _IsMonitoringRegionLeft;
            });


        }

        /// <summary>
        /// Drops one region; once none remain, the advertisement handler is detached, that
        /// identifier's entered entries are discarded without RegionLeft, and scanning stops only
        /// if no ranged regions still need it.
        /// </summary>
        public void StopMonitoring(XRegion region)
        {
            monitorRegions.Remove(region);
            if (monitorRegions == null || monitorRegions.Count == 0)
            {
                adapter.DeviceAdvertised -= Adapter_DeviceAdvertised;
                enteredRegions = enteredRegions != null && enteredRegions.Count > 0
                                                 ? enteredRegions.Where(x => x.Region.Identifier != region.Identifier).ToList()
                                                 : new List<XRegionCache>();

                if (ragingRegions == null || ragingRegions.Count == 0)
                {
                    if (adapter.IsScanning)
                        adapter.StopScanningForDevicesAsync();
                }
                IsMonitoring = false;
                _IsMonitoringRegionLeft = false;
            }
        }

        /// <summary>
        /// Clears all monitored and entered regions without raising RegionLeft, and stops scanning
        /// unless ranging still uses the shared scan.
        /// </summary>
        public void StopMonitoring()
        {
            monitorRegions = new List<XRegion>();
            enteredRegions = new List<XRegionCache>();
            adapter.DeviceAdvertised -= Adapter_DeviceAdvertised;
            if (ragingRegions == null || ragingRegions.Count == 0)
            {
                if (adapter.IsScanning)
                    adapter.StopScanningForDevicesAsync();
            }
            IsMonitoring = false;
            _IsMonitoringRegionLeft = false;
        }


        public void StartRanging(XRegion region)
        {
            if (ragingRegions == null)
            {
                ragingRegions = new List<XRegion>();
            }
            ragingRegions.Add(region);
            // Detaching before attaching keeps a single DeviceDiscovered subscription however
            // often ranging is started.
            adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;
            adapter.DeviceDiscovered += Adapter_DeviceDiscovered;
            if (!adapter.IsScanning)
                adapter.StartScanningForDevicesAsync();
            IsRanging = true;
        }

        /// <summary>
        /// Replaces the ranged set with a copy of regions rather than appending.
        /// </summary>
        public void StartRanging(List<XRegion> regions)
        {
            ragingRegions = new List<XRegion>();
            foreach (var item in regions)
            {
                ragingRegions.Add(item);
            }
            adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;
            adapter.DeviceDiscovered += Adapter_DeviceDiscovered;
            if (!adapter.IsScanning)
                adapter.StartScanningForDevicesAsync();
            IsRanging = true;
        }

        /// <summary>
        /// Removing the last ranged region detaches the discovery handler, and the scan keeps
        /// running while monitored regions exist.
        /// </summary>
        public void StopRanging(XRegion region)
        {
            ragingRegions.Remove(region);
            if (ragingRegions == null || ragingRegions.Count == 0)
            {
                adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;

                if (monitorRegions == null || monitorRegions.Count == 0)
                {
                    if (adapter.IsScanning)
                        adapter.StopScanningForDevicesAsync();
                }

                IsRanging = false;
            }
        }
        /// <summary>
        /// Clears every ranged region, then stops the scan only when monitoring has nothing left.
        /// </summary>
        public void StopRanging()
        {

            ragingRegions = new List<XRegion>();
            adapter.DeviceDiscovered -= Adapter_DeviceDiscovered;
            if (monitorRegions == null || monitorRegions.Count == 0)
            {
                if (adapter.IsScanning)
                    adapter.StopScanningForDevicesAsync();
            }

            IsRanging = false;
        }
        public Task<bool> Initialize()
        {
            throw new NotSupportedException();
        }
    }

}
