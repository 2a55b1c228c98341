/*
 * Sends a face-verified clocking to the server and reacts to the outcome. A lock-guarded flag lets
 * only one submission run at a time. The method builds optional verification statistics, updates
 * the page on the main thread, then posts a GPS, BLE or WiFi clocking depending on _clockingType.
 * On success it caches the coordinates, shows the server message and returns to the menu; on
 * failure it shows the message, clears the image and may reopen the camera. The finally block
 * always clears the loading state and the in-progress flag.
 */
using System;
using Xamarin.Forms;

using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;

using MobileTAv4.Services;
using MobileTAv4.Models;
using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
	public partial class LuxandClockingPage : ContentPage
	{
        /// <summary>
        /// Being async void, callers cannot await this method, so the _onPostClocking flag is what
        /// keeps a second call out while one is still running.
        /// </summary>
        private async void SaveClockingAsync(string clockingImage64)
        {
            // Checking and setting the flag inside one lock stops two callers from both seeing
            // false. The early return sits outside the try, so the finally block never clears a
            // flag that belongs to the call already running.
            lock (_lockPostClockiing)
            {
                if (_onPostClocking)
                    return;
                _onPostClocking = true;
            }

            try
            {
                // Statistics are sent only when at least one liveness or matching sample was
                // counted. Each average is the sum divided by its count, and each is null when its
                // own count is zero. The recognition time is the time elapsed since
                // _startVerifyStamp; a stamp taken 1.5 seconds ago gives 1500.
                StatisticDTO statistics = (_livenessTimeCount <= 0 && _matchingTimeCount <= 0) ? null : new StatisticDTO()
                {
                    recognizedTimeMilliseconds = _startVerifyStamp == null ? (int?)null : (int)(DateTime.Now - _startVerifyStamp.Value).TotalMilliseconds,
                    averageLiveness = _livenessTimeCount <= 0 ? (float?)null : _livenessSum / _livenessTimeCount,
                    averageSimilarity = _matchingTimeCount <= 0 ? (float?)null : _similarSum / _matchingTimeCount,
                };

                // The selected in/out mode is read once here, so every payload below uses the
                // value as it was when the submission started.
                string selInOutMode = _selectedInOutMode;
                // The UI work is queued to the main thread and not awaited, so the request below
                // can start before the camera closes or the image is shown.
                Device.BeginInvokeOnMainThread(() =>
                {
                    VerifyInfo = AppResource.SaveClockingData;
                    IsLoading = true;
                    CloseCamera();
                    SetClockingImage(clockingImage64);
                });

                // The serial number is sent as deviceId for BLE and WiFi clockings; GPS clockings
                // send null instead.
                string machineId = _serialNo;

                // If _clockingType matches none of the three branches, no request is sent and only
                // the finally block runs.
                if (_clockingType == (int)ClockingTypes.GPS)
                {
                    // The in/out mode falls back to _fixedInOutMode when no mode was selected. A
                    // GPS clocking carries the address, the GPS timezone, the preset location
                    // details and the work-from-home and onsite flags. The picture is resized
                    // using the configured size and quality.
                    var result = await APIv4.AddGPSClocking(new GPSClockingAddDTO()
                    {
                        employeeId = App.UserProfile?.employeeId,
                        datetime = _clockingTime,
                        deviceId = null,
                        inOutMode = (!String.IsNullOrEmpty(selInOutMode)) ? selInOutMode : _fixedInOutMode,
                        latitude = _latitude,
                        longitude = _longitude,
                        location = _address,
                        timezoneId = _timezoneId,
                        presetLocationId = _preset?.id,
                        presetName = _preset?.name,
                        presetLatitude = (decimal?)_preset?.latitude,
                        presetLongitude = (decimal?)_preset?.longitude,
                        presetRadius = (decimal?)_preset?.radius,
                        projectId = _projectId,
                        picture = Drawing2DServices.FixedExifRotationAndResize(clockingImage64, _clockingImageSize, _clockingImageQuality),
                        isWfh = _isWfh,
                        isOnsite = _isOnsite,
                        temperature = GetTemperature,
                        remark = Detail,
                        statistics = statistics
                    });

                    if (result.IsSuccess)
                    {
                        // Coordinates are cached only when both latitude and longitude are
                        // present.
                        if (_latitude.HasValue && _longitude.HasValue) //Offline Support
                            await App.SavePropertierDataAsync(AppLocalDataType.CacheClockingData, new CacheClockingData() { Latitude = _latitude.Value, Longitude = _longitude.Value });

                        // The alert is awaited, so navigation waits until the user dismisses it.
                        await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                        App.RootPage?.PopToRootAndGoToTAMenuAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                        // After a failure the image is cleared. The camera is reopened only when
                        // an image was passed in; with a null or empty image it stays closed.
                        ClearClockingImage();
                        if (!String.IsNullOrEmpty(clockingImage64))
                            OpenCameraAsync();
                    }
                    result = null;
                }
                else if (_clockingType == (int)ClockingTypes.BLE)
                {
                    // A BLE clocking differs from GPS: it sends the device serial number, uses the
                    // device location and timezone, sets the preset id to null, and has no preset
                    // details or work-from-home and onsite flags.
                    var result = await APIv4.AddBLEClocking(new BLEClockingAddDTO()
                    {
                        employeeId = App.UserProfile?.employeeId,
                        datetime = _clockingTime,
                        deviceId = machineId,
                        inOutMode = (!String.IsNullOrEmpty(selInOutMode)) ? selInOutMode : _fixedInOutMode,
                        latitude = _latitude,
                        longitude = _longitude,
                        location = _deviceLocation,
                        timezoneId = _deviceTimezoneId,
                        presetLocationId = null,
                        projectId = _projectId,
                        picture = Drawing2DServices.FixedExifRotationAndResize(clockingImage64, _clockingImageSize, _clockingImageQuality),
                        temperature = GetTemperature,
                        remark = Detail,
                        statistics = statistics
                    });

                    if (result.IsSuccess)
                    {
                        if (_latitude.HasValue && _longitude.HasValue) //Offline Support
                            await App.SavePropertierDataAsync(AppLocalDataType.CacheClockingData, new CacheClockingData() { Latitude = _latitude.Value, Longitude = _longitude.Value });

                        await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                        App.RootPage?.PopToRootAndGoToTAMenuAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                        ClearClockingImage();
                        if (!String.IsNullOrEmpty(clockingImage64))
                            OpenCameraAsync();
                    }
                    result = null;
                }
                else if (_clockingType == (int)ClockingTypes.WIFI)
                {
                    // A WiFi clocking uses the same fields as a BLE clocking and handles the
                    // result in the same way.
                    var result = await APIv4.AddWiFiClocking(new WifiClockingAddDTO()
                    {
                        employeeId = App.UserProfile?.employeeId,
                        datetime = _clockingTime,
                        deviceId = machineId,
                        inOutMode = (!String.IsNullOrEmpty(selInOutMode)) ? selInOutMode : _fixedInOutMode,
                        latitude = _latitude,
                        longitude = _longitude,
                        location = _deviceLocation,
                        timezoneId = _deviceTimezoneId,
                        presetLocationId = null,
                        projectId = _projectId,
                        picture = Drawing2DServices.FixedExifRotationAndResize(clockingImage64, _clockingImageSize, _clockingImageQuality),
                        temperature = GetTemperature,
                        remark = Detail,
                        statistics = statistics
                    });

                    if (result.IsSuccess)
                    {
                        if (_latitude.HasValue && _longitude.HasValue) //Offline Support
                            await App.SavePropertierDataAsync(AppLocalDataType.CacheClockingData, new CacheClockingData() { Latitude = _latitude.Value, Longitude = _longitude.Value });

                        await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                        App.RootPage?.PopToRootAndGoToTAMenuAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                        ClearClockingImage();
                        if (!String.IsNullOrEmpty(clockingImage64))
                            OpenCameraAsync();
                    }
                    result = null;
                }
            }
            finally
            {
                // These resets run whether the request succeeded, failed or threw, so a later call
                // can submit again.
                IsLoading = false;
                _onPostClocking = false;
            }
        }
    }
}
