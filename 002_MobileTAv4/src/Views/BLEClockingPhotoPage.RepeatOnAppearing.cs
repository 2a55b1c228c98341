/*
 * When the page appears, the view model is told whether camera and storage permission is granted,
 * asking for it only in check-in mode when a photo is required or the camera is open.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Services;
using MobileTAv4.Views.Addon;
using MobileTAv4.ViewModels;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using MobileTAv4.Extensions;

namespace MobileTAv4.Views
{
    public partial class BLEClockingPhotoPage : ContentPage, IMemoryCleaner
    {
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_vm != null)
            {
                if (_vm.IsCheckInMode && (_vm.IsRequirePic || _vm.IsCamaraOpen))
                {
                    var permissionGranted = await Utility.AllPermissionGrantedAsync(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Storage });
                    // The null-conditional call skips forwarding if _vm became null during the
                    // permission await.
                    _vm?.OnAppearing(permissionGranted);
                }
                else
                {
                    // No permission prompt is shown here, so the view model receives false, the
                    // same value as a denied request.
                    _vm?.OnAppearing(false);
                }
            }
        }
    }
}
