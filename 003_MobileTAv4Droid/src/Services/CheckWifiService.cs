/*
 * Reads the current Wi-Fi connection from Android's WifiManager and, on request, polls it with a
 * Forms timer, comparing each reading with the last one kept in _lastWifi. Monitoring runs from
 * StartMonitoringWifi until StopMonitoringWifi clears IsMonitoring; the next tick sees this and
 * ends the timer.
 */
using System;
using Android.Content;
using Android.Net.Wifi;
using MobileTAv4.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(MobileTAv4.Droid.Services.CheckWifiService))]
namespace MobileTAv4.Droid.Services
{
    public class CheckWifiService : MobileTAv4.Services.ICheckWifiService
    {
        WifiModel _lastWifi;

        public bool IsMonitoring { get; private set; }

        public event EventHandler<WifiModel> WifiConnectionChanged;

        /// <summary>
        /// The connected network; SSID comes as Android reports it, in double quotes. Not connected
        /// gives an empty WifiModel.
        /// </summary>
        public WifiModel GetCurrentWifi()
        {
            var wifiManager = (WifiManager)Android.App.Application.Context.GetSystemService(Context.WifiService);
            var info = wifiManager?.ConnectionInfo;
            // NetworkId -1 is Android's value for no network connected.
            if (info == null || info.NetworkId == -1)
                return new WifiModel();
            return new WifiModel
            {
                IsConnected = true,
                WifiName = info.SSID,
                AccsessPointMaccAddress = info.BSSID,
            };
        }

        public bool HasWifiConnection()
        {
            return GetCurrentWifi().IsConnected;
        }

        /// <summary>
        /// Reads the network every interval and raises WifiConnectionChanged when the network or
        /// access point differs from the last reading.
        /// </summary>
        public void StartMonitoringWifi(int intervalMillisec)
        {
            if (IsMonitoring)
                return;
            IsMonitoring = true;
            // The baseline is read at start, so the first tick raises the event only on a real
            // change.
            _lastWifi = GetCurrentWifi();
            Device.StartTimer(TimeSpan.FromMilliseconds(intervalMillisec), () =>
            {
                if (!IsMonitoring)
                    return false;
                var wifi = GetCurrentWifi();
                // The BSSID is compared too, so moving to another access point of the same network
                // also raises the event.
                if (wifi.IsConnected != _lastWifi.IsConnected || wifi.WifiName != _lastWifi.WifiName || wifi.AccsessPointMaccAddress != _lastWifi.AccsessPointMaccAddress)
                {
                    _lastWifi = wifi;
                    WifiConnectionChanged?.Invoke(this, wifi);
                }
                // Returning IsMonitoring ends the timer if a handler stopped monitoring during
                // this tick.
                return IsMonitoring;
            });
        }

        public void StopMonitoringWifi()
        {
            IsMonitoring = false;
        }
    }
}
