using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileTAv4.Services.BeaconServices
{
    /// <summary>
    /// Monitoring and ranging are separate. Monitoring raises RegionEntered and RegionLeft, and
    /// ranging raises DidRangeBeacons. Each has its own Start and Stop methods and its own Is flag,
    /// so stopping one leaves the other running. Start and Stop take either a single XRegion or a
    /// list, and the parameterless Stop overloads end every active region. Initialize and
    /// RequestAuthorizationAsync report failure by returning false, so check their results before
    /// starting either mode. Scan periods are nullable longs in milliseconds.
    /// </summary>
    public interface IBeaconManager
    {
        /// <summary>
        /// Raised when monitoring detects a new region
        /// </summary>
        event EventHandler<MonitoredRegionEventArgs> RegionEntered;
        /// <summary>
        /// Raised when monitoring detects we have left our monitored region
        /// </summary>
        event EventHandler<MonitoredRegionEventArgs> RegionLeft;
        /// <summary>
        /// Raised when we have ranged one or more beacons
        /// </summary>
        event EventHandler<RangedRegionEventArgs> DidRangeBeacons;

        /// <summary>
        /// Indicates if the device has Bluetooth enabled
        /// </summary>
        bool IsBluetoothEnabled { get; }
        /// <summary>
        /// True if the manager is currently ranging for beacons
        /// </summary>
        bool IsRanging { get; }
        /// <summary>
        /// True if the manager is currently monitoring for region events
        /// </summary>
        bool IsMonitoring { get; }
        /// <summary>
        /// True if the manager is initialized
        /// </summary>
        bool IsInitialized { get; }


        /// <summary>
        /// Requests authorization to use ranging/monitoring in the foreground.
        /// </summary>
        /// <returns>False if not authorized</returns>
        Task<bool> RequestAuthorizationAsync();

        /// <summary>
        /// Instructs the manager to monitor the specified region.
        /// </summary>
        /// <param name="region">The region to scan for beacons</param>
        void StartMonitoring(XRegion region);
        /// <summary>
        /// Instructs the manager to monitor the specified list of regions
        /// </summary>
        /// <param name="regions">List of regions to scan for beacons</param>
        void StartMonitoring(List<XRegion> regions);
        /// <summary>
        /// Stops monitoring the given region
        /// </summary>
        /// <param name="region">The region to stop monitoring</param>
        void StopMonitoring(XRegion region);
        /// <summary>
        /// Stops monitoring all regions
        /// </summary>
        void StopMonitoring();

        /// <summary>
        /// Instructs the manager to start ranging for beacons in the given region
        /// </summary>
        /// <param name="region">Region to range beacons in</param>
        void StartRanging(XRegion region);
        /// <summary>
        /// Instructs the manager to start ranging for beacons in the given list of regions.
        /// </summary>
        /// <param name="regions">List of regions to range in</param>
        void StartRanging(List<XRegion> regions);
        /// <summary>
        /// Instructs the manager to stop ranging for the given region
        /// </summary>
        /// <param name="region">Region to stop ranging for</param>
        void StopRanging(XRegion region);
        /// <summary>
        /// Stops ranging for all active regions
        /// </summary>
        void StopRanging();

        /// <summary>
        /// Enables or disables background mode for monitoring/ranging
        /// </summary>
        /// <param name="enable">True to enable, false to disable</param>
        void SetBackgroundMode(bool enable);
        /// <summary>
        /// Sets the time between background scans (not used if background mode is disabled)
        /// </summary>
        /// <param name="msBetween">Milliseconds between background scans if available</param>
        /// <param name="msScan">Milliseconds to scan for beacons per each background interval</param>
        void SetBackgroundScanPeriod(long? msBetween, long? msScan);

        /// <summary>
        /// Initializes the beacon manager
        /// </summary>
        /// <returns>True if successfully initialized, otherwise false</returns>
        Task<bool> Initialize();
    }
}
