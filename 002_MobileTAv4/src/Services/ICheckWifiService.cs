using System;
using MobileTAv4.Models;

namespace MobileTAv4.Services
{
    /// <summary>
    /// The connected Wi-Fi network, and a monitor that reports each change of it.
    /// </summary>
    public interface ICheckWifiService
    {
        bool IsMonitoring { get; }
        event EventHandler<WifiModel> WifiConnectionChanged;
        WifiModel GetCurrentWifi();
        bool HasWifiConnection();
        void StartMonitoringWifi(int intervalMillisec);
        void StopMonitoringWifi();
    }
}
