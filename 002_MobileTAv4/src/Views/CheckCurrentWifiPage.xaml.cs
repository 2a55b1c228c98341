/*
 * Shows the SSID and access point MAC address of the Wi-Fi network the device is on. The
 * constructor and the check button both call one async method, which first requests location
 * permission, then asks the Wi-Fi service registered with Xamarin.Forms for the current network
 * and fills or clears two labels.
 */
using System;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckCurrentWifiPage : ContentPage
    {
        public CheckCurrentWifiPage()
        {            
            InitializeComponent();
            // Runs as async void, so the constructor returns before the permission prompt or the
            // Wi-Fi lookup finishes.
            getBSSIDandSSID();
        }

        private async void getBSSIDandSSID()
        {
            var locationPermissionStatus = await Utility.RequestPermissionsAsync(Permission.Location);
            // If permission is refused, only a warning is shown and both labels keep their old
            // text.
            if (!locationPermissionStatus)
            {
                await DisplayAlert(LocaleResource.Warning, LocaleResource.msgLocationPermissionRequire, LocaleResource.msgClose);
                return;
            }
            var checkCurrentWifiService = DependencyService.Get<ICheckWifiService>();
            WifiModel wifiInfo = checkCurrentWifiService.GetCurrentWifi();
            if (wifiInfo != null && wifiInfo.IsConnected)
            {
                // Drops every double quote from the name, so a name reported as "Office" with
                // quotes is shown as Office.
                lbSSID.Text = wifiInfo.WifiName.Replace("\"", "");
                lbBSSID.Text = wifiInfo.AccsessPointMaccAddress;
            }
            else
            {
                // Clears both labels so values from an earlier check are not left on screen.
                lbSSID.Text = lbBSSID.Text = string.Empty;
                await DisplayAlert(LocaleResource.Warning, LocaleResource.NoWifiConnection, LocaleResource.msgClose);
            }
        }

        private void BtnCheckWifi_Clicked(object sender, EventArgs e)
        {
            getBSSIDandSSID();
        }
    }
}
