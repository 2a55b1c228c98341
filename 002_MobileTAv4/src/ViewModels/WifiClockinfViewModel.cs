/*
 * Exposes one call that awaits the API's Wi-Fi request and ignores its result.
 */
using System;

namespace MobileTAv4.ViewModels
{
    public class WifiClockinfViewModel : BaseViewModel
    {
        public WifiClockinfViewModel()
        {
        }

        public async void GetWifi() 
        {
            await API.MobileTA_API_Service.Wifi_get();
        }
    
    }
}
