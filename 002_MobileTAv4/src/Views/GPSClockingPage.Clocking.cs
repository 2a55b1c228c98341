/*
 * Runs the GPS clocking flow started by the check-out button, plus the debug overlay and the page
 * lifecycle hooks. The flow goes through three steps in a fixed order. First,
 * VaidateEndTimeAndClockingAsync checks the remark and the early-out time. Next,
 * CheckAgreementAndContinueClocking sends the user through any unaccepted agreements. Last,
 * Clocking applies its guards and then either posts the clocking, opens the Luxand face page, or
 * opens the photo page. IsLoading is shared across these steps and blocks re-entry, while
 * _needStartMonitoring lets disappear and sleep hand a pending location-monitoring restart to
 * appear and resume.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Platform.Device;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Plugin.DeviceInfo;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;

namespace MobileTAv4.Views
{
    public partial class GPSClockingPage : ContentPage, INotifyPropertyChanged, IPageManager, IPageLifecycle
    {
        /// <summary>
        /// Check-out entry point: it always passes _modeOut, and the async validation runs
        /// fire-and-forget.
        /// </summary>
        void BtnCheckOut_Clicked(object sender, EventArgs e)
        {
           VaidateEndTimeAndClockingAsync(_modeOut);
        }
        /// <summary>
        /// Runs its checks in this order: the remark, then the early-out time, then the agreement
        /// gate. Each check can end the flow before anything is sent.
        /// </summary>
        async void VaidateEndTimeAndClockingAsync( string mode)
        {
            // Onsite clockings need a remark. The detail panel is opened so the user can type one,
            // and nothing is sent.
            if(IsOnsite && string.IsNullOrEmpty(Detail))
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.PleaseEnterDocumentCode, AppResource.Close);
                ShowDetail = true;
                return;
            }
            // Without server time the early-out check cannot run, so control goes straight to
            // Clocking and skips the agreement gate. Clocking then finds ServerUtcTime null and
            // shows ClockingDataInvalid.
            if (ServerUtcTime == null)
            {
                Clocking(mode);
                return;
            }
            // timezoneOffset is in seconds. For example, 25200 gives +07:00, so server UTC 10:00
            // becomes 17:00+07:00 at the clocking location.
            var localTime = TimeSpan.FromSeconds(_currentPosition.timezoneOffset);
            var date = ServerUtcTime.Value;
            // The UTC fields are rebuilt with kind Unspecified so that adding the offset gives the
            // location's wall clock with no conversion. DateTimeOffset accepts any offset for an
            // Unspecified DateTime.
            var dateTimeUnspec = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond, DateTimeKind.Unspecified) + localTime;
            var localDateTime = new DateTimeOffset(dateTimeUnspec, localTime);
            // Only check-out gets the early-out warning; any other mode goes straight to the
            // agreement gate.
            if (mode == _modeOut)
            {
                if (_gpsSetting.EndWorkingTime != null)
                {
                    // Compares the location's wall clock with EndWorkingTime. For example, with an
                    // end time of 18:00 and a local time of 17:30, the warning appears; Confirm
                    // continues and Cancel stops with nothing sent.
                    if(localDateTime.DateTime < _gpsSetting.EndWorkingTime.Value)
                    {
                        if(await DisplayAlert(AppResource.Confirmation, AppResource.WarningEarlyOut, AppResource.Confirm, AppResource.Cancel))
                        {
                            CheckAgreementAndContinueClocking(mode);
                            return;
                        }
                        return;
                    }
                }

            }
            CheckAgreementAndContinueClocking(mode);
        }
        async void CheckAgreementAndContinueClocking(string mode)
        {
            // Drops a second tap while a request or a Clocking check is running.
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            var results = await APIv4.GetCurrentUserAgreements(1, App._TestAgreement);
            IsLoading = false;
            // If the request fails or returns no data, clocking goes ahead as if no agreement were
            // pending.
            if (results.IsSuccess && results.ResultDatas != null)
            {
                // Only agreements not yet accepted are passed to the agreement page.
                if (results.ResultDatas.Any(x => !x.accepted))
                {
                    // The first command pops the agreement page and then clocks with the captured
                    // mode. The last command only pops, so the flow ends with nothing sent.
                    UserAgreementPage agreementPage = new UserAgreementPage(results.ResultDatas.Where(x => !x.accepted)?.ToList(),
                        new Command(() =>
                        {
                            // Errors from popping are swallowed so that Clocking still runs.
                            try
                            {
                                Navigation?.PopAsync();
                            }
                            catch (Exception ex)
                            {

                            }
                            Clocking(mode);

                            return;
                        }),
                        null,
                        new Command(() =>
                        {
                            try
                            {
                                Navigation?.PopAsync();
                            }
                            catch (Exception ex)
                            {

                            }
                            return;
                        })
                        );
                    // Returns straight away; clocking continues only through the agreement page's
                    // first command.
                    await Navigation.PushAsync(agreementPage);
                    return;
                }
            }
            Clocking(mode);
        }
        /// <summary>
        /// A chain of guards in which each rejection clears IsLoading and shows a warning. The end
        /// result is a direct post, the Luxand page or the photo page.
        /// </summary>
        void Clocking(string mode)
        {
            // Does nothing, with no message, while loading or before the address text has been
            // resolved.
            if (!IsLoading && !string.IsNullOrEmpty(AddressText))
            {
                // Holds IsLoading during the guards so repeated taps are ignored.
                IsLoading = true;

                if (_currentPosition != null)
                {
                    if (ServerUtcTime != null)
                    {
                        // Positions reported by a mock location provider are rejected.
                        if (_currentPosition.currentPosition.IsFromMockProvider)
                        {
                            IsLoading = false;
                            DisplayAlert(AppResource.Warning, AppResource.MockUpLoactionDetected, AppResource.OK);
                            return;
                        }
                        // Rejects a GPS fix older than five minutes. For example, a fix taken at
                        // 10:00 UTC is rejected at 10:06.
                        if ((DateTimeOffset.UtcNow - _currentPosition.currentPosition.Timestamp.UtcDateTime) > TimeSpan.FromMinutes(5)){
                            IsLoading = false;
                            DisplayAlert(AppResource.Warning, AppResource.GPSNotUpdate, AppResource.OK);
                            return;
                        }
                        // Being outside a preset area only blocks clocking when preset-only is
                        // set, work from home is off, and the user is not onsite.
                        if ((_gpsSetting.OnlyPresetLocation && !_gpsSetting.AllowWorkFromHome && !_isOnsite && _currentPosition.preset == null))
                        {
                            IsLoading = false;
                            DisplayAlert(AppResource.Warning, AppResource.PleaseClockingInPresetArea, AppResource.OK);
                            return;
                        }
                        // Loading is released here; SaveClockingAsync and the pushed pages manage
                        // it from this point on.
                        IsLoading = false;

                        if (ServerUtcTime != null)
                        {
                            // Compares the device clock with server time. For example, server
                            // 10:00 and device 10:06 differ by 6 minutes, which is over 5, so the
                            // clocking is rejected.
                            if (Math.Abs((ServerUtcTime.Value - DateTime.UtcNow).TotalMinutes) > 5)
                            {
                                DisplayAlert(AppResource.Warning, AppResource.DeviceTimeInvalid, AppResource.OK);
                                return;
                            }
                        }


                        // The Luxand mode either opens the face page or posts directly; every
                        // other verification mode falls through to the photo page.
                        if (_gpsSetting.FaceVerificationMode == FaceVerificationMode.Luxand)
                        {
                            // When projects are in use, a project must be chosen before the Luxand
                            // path can go on.
                            if (_gpsSetting.UseProject && !_projectId.HasValue)
                            {
                                DisplayAlert(AppResource.Warning, AppResource.ProjectRequired, AppResource.OK);
                                return;
                            }
                            // Uses the same location-local time derivation as the early-out check.
                            var localTime = TimeSpan.FromSeconds(_currentPosition.timezoneOffset);
                            var date = ServerUtcTime.Value;
                            var dateTimeUnspec = new DateTime(date.Year, date.Month, date.Day, date.Hour, date.Minute, date.Second, date.Millisecond, DateTimeKind.Unspecified) + localTime;
                            var localDateTime = new DateTimeOffset(dateTimeUnspec, localTime);
                            // When a picture is required, capture and submission are handed to
                            // LuxandClockingPage together with the face and image settings and the
                            // computed local time.
                            if (_gpsSetting.RequireGPSPicture == true)
                            {
                                Navigation.PushAsync(new LuxandClockingPage((int)ClockingTypes.GPS, localDateTime, mode, _currentPosition.currentPosition.Latitude, _currentPosition.currentPosition.Longitude, AddressText, _currentPosition.timezoneId,
                                    null, null, null, null, _gpsSetting.RequireGPSPicture, _gpsSetting.UseProject, _gpsSetting.InputClockingTemperature, _gpsSetting.UseFaceVerify, _gpsSetting.EnableLivenessDetection, _gpsSetting.LuxandFaceAPISettings.SimilarThresold,
                                    _gpsSetting.LuxandFaceAPISettings.LivenessThresold, _gpsSetting.LuxandFaceAPISettings.FaceWidthRatioMin, _gpsSetting.LuxandFaceAPISettings.FaceWidthRatioMax,
                                    _gpsSetting.LuxandFaceAPISettings.FaceCenterOffsetRatio, _gpsSetting.ImageSetting.ClockingImageSize, _gpsSetting.ImageSetting.ClockingImageQuality, true, Detail, _projectId, GetTemperature, _gpsSetting.AllowWorkFromHome,
                                    _isOnsite, _currentPosition.preset));
                            }
                            else
                            {
                                // The DTO carries no picture. The preset fields are null outside a
                                // preset area, and isWfh copies the AllowWorkFromHome setting.
                                GPSClockingAddDTO clockingAddDTO = new GPSClockingAddDTO()
                                {
                                    employeeId = App.UserProfile?.employeeId,
                                    datetime = localDateTime,
                                    deviceId = null,
                                    inOutMode = mode, 
                                    latitude = _currentPosition.currentPosition.Latitude,
                                    longitude = _currentPosition.currentPosition.Longitude,
                                    location = AddressText,
                                    timezoneId = _currentPosition.timezoneId,
                                    presetLocationId =  _currentPosition.preset?.id ,
                                    presetName = _currentPosition.preset?.name,
                                    presetLatitude = (decimal?)_currentPosition.preset?.latitude,
                                    presetLongitude = (decimal?)_currentPosition.preset?.longitude,
                                    presetRadius = (decimal?)_currentPosition.preset?.radius,
                                    projectId = _projectId,
                                    picture = null,
                                    temperature = GetTemperature,
                                    remark = Detail,
                                    statistics = null,
                                    isOnsite = _isOnsite,
                                    isWfh = _gpsSetting.AllowWorkFromHome
                                };
                                // Runs fire-and-forget; it sets IsLoading again while the request
                                // is in progress.
                                SaveClockingAsync(clockingAddDTO);
                            }
                            return;
                        }
                        // The photo page gets the raw server UTC time and the offset separately,
                        // rather than the local time computed for the Luxand path.
                        Navigation.PushAsync(new GPSClockingPhotoPage(mode, ServerUtcTime.Value, _currentPosition.currentPosition.Latitude, _currentPosition.currentPosition.Longitude, AddressText, _currentPosition.timezoneId,
                            _currentPosition.timezoneOffset, _currentPosition.preset?.id, _gpsSetting));
                        return;
                    }
                }
                // Reached when either _currentPosition or ServerUtcTime is null.
                IsLoading = false;
                DisplayAlert(AppResource.Warning, AppResource.ClockingDataInvalid, AppResource.OK);
            }
        }
        async void SaveClockingAsync(GPSClockingAddDTO clockingAddDTO)
        {
            IsLoading = true;
            var clockingResult = await APIv4.AddGPSClocking(clockingAddDTO);
            IsLoading = false;
            
            if (clockingResult.IsSuccess)
            {
                // After a successful clocking, its coordinates are cached locally.
                if (clockingAddDTO.latitude.HasValue && clockingAddDTO.longitude.HasValue)
                {
                    await App.SavePropertierDataAsync(AppLocalDataType.CacheClockingData, new CacheClockingData() { Latitude = clockingAddDTO.latitude.Value, Longitude = clockingAddDTO.longitude.Value });
                }
                // The server's message is shown in both the success and the failure case; only a
                // success returns to the TA menu.
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, clockingResult.ResultMessage, AppResource.OK);
                App.RootPage?.PopToRootAndGoToTAMenuAsync();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, clockingResult.ResultMessage, AppResource.OK);
            }
        }
        /// <summary>
        /// Toggles the debug overlay on every _requireDebugTapCount-th tap, as long as each tap
        /// follows the previous one within _debugTapInterval.
        /// </summary>
        void DebugLocation_Tapped(object sender, EventArgs e)
        {
            var timeStamp = DateTime.Now;
            if (_debugTapTimeStamp == null)
            {
                _debugTapCount = 1;
                _debugTapTimeStamp = timeStamp;
            }
            else
            {
                // The interval is measured from the previous tap, not from the first tap; a slow
                // tap resets the count to 1.
                var diff = timeStamp - _debugTapTimeStamp.Value;
                _debugTapTimeStamp = timeStamp;
                if (diff <= _debugTapInterval)
                {
                    _debugTapCount += 1;
                    // Using a modulo lets the same number of further quick taps turn debug off
                    // again.
                    if ((_debugTapCount % _requireDebugTapCount) == 0)
                    {
                        IsDebugOn = !IsDebugOn;
                        if (IsDebugOn)
                        {
                            // When debug is turned on, a snapshot of the current position is
                            // logged as the Initial state.
                            SetDebugLog(LocationMonotoringState.Initial, _currentPosition.currentPosition, 0);
                        }
                    }
                }
                else
                {
                    _debugTapCount = 1;
                }
            }
        }
        /// <summary>
        /// Builds the overlay text from the cache entry's info properties, then appends the entry
        /// to _cacheLocationUpdate and saves the whole list.
        /// </summary>
        void SetDebugLog(LocationMonotoringState state, LocationManager2.CTALocation position, double? distance)
        {
            LocationMonotoringCache cachedLocation = new LocationMonotoringCache();
            cachedLocation.State = state;
            cachedLocation.TimeStamp = position.Timestamp;
            cachedLocation.MonitoringCount = _locationUpdateCount;
            cachedLocation.Position = position;
            // A null distance is recorded as 0.
            cachedLocation.MovingDistance = distance.HasValue ? distance.Value : 0;
            List<string> logs = new List<string>();
            logs.Add(cachedLocation.TitleInfo);
            logs.Add(cachedLocation.PositionInfo);
            logs.Add(cachedLocation.MovingDistanceInfo);
            logs.Add($"TimeStamp : {cachedLocation.TimeStamp.ToString()}");
            this.DebugLog = string.Join(Environment.NewLine, logs);
            // The list grows by one entry on every call, and the full list is saved each time.
            _cacheLocationUpdate.Add(cachedLocation);
            SaveLocationLogAsync();
        }

        /// <summary>
        /// Builds overlay text only; unlike SetDebugLog, nothing is cached or saved.
        /// </summary>
        void SetDebugLog2(CurrentLocationData2 position)
        {
            List<string> logs = new List<string>();
            logs.Add($"[{position.updateCount}] Latitude : {position.currentPosition.Latitude} , Longitude : {position.currentPosition.Longitude}");
            // Shows "Out of preset" when there is no preset, and the title of the entered preset
            // whose id matches. If the current preset is not among the entered presets, it shows
            // "*Invalid Preset".
            logs.Add($"Preset : {(position.preset != null ? (position.enteredPresets.Any(x => x.presetLocation != null && x.presetLocation.id == position.preset.id) ? position.enteredPresets.First(x => x.presetLocation != null && x.presetLocation.id == position.preset.id).title: "*Invalid Preset") : "Out of preset")}");
            // Distance in metres (kilometres times 1000) from _lastGettingPosition, or null when
            // there is no earlier position.
            double? distanceFromLastUpdate = _lastGettingPosition != null ? (double?)(GeolocatorUtils.CalculateDistance(position.currentPosition.Latitude, position.currentPosition.Longitude, _lastGettingPosition.Latitude, _lastGettingPosition.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000) : null;
            logs.Add($"Distance from last address : {(distanceFromLastUpdate != null ? distanceFromLastUpdate.Value.ToString() : "Null")}"); 
            // Uses the invariant culture so the timestamp format does not depend on the device
            // locale.
            logs.Add($"TimeStamp : {position.currentPosition.Timestamp.ToString("dd/MM/yyyy HH:mm:ss.ffff",System.Globalization.CultureInfo.InvariantCulture)}");
            logs.Add($"Update Address Count : {_updateAddressCount}");
            this.DebugLog = string.Join(Environment.NewLine, logs);
        }
        /// <summary>
        /// Saves the whole cached log list, fire-and-forget.
        /// </summary>
        async void SaveLocationLogAsync()
        {
            await App.SavePropertierDataAsync(AppLocalDataType.CacheMonitorLoctionUpdate, _cacheLocationUpdate);
        }

        public bool IsPageLoading()
        {
            return IsLoading;
        }

        /// <summary>
        /// Restarts location monitoring only when it is not already running.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (!LocationManagerServices.IsMonitoring())
            {
                StartMonitoringLocationUpdateAsync2();
            }
        }

        public void SetPageLoading(bool flag)
        {
            IsLoading = flag;
        }

        /// <summary>
        /// Restarts monitoring that disappearing or sleeping stopped, unless _onRequestPermission
        /// is set.
        /// </summary>
        protected override void OnAppearing()
        {
            _onDisappear = false;
            if (_needStartMonitoring && !_onRequestPermission)
            {
                StartMonitoringLocationUpdateAsync2();
                _needStartMonitoring = false;
            }
            // On iOS, resets the bottom layout offset and subscribes to keyboard notifications;
            // OnDisappearing removes the same handler.
            if(Device.RuntimePlatform == "iOS")
            {
                btm_layout.TranslateTo(0, 0);
                editComment.Unfocus();
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing += LuxandClockingPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StartListening();
            }
        }

        protected override void OnDisappearing()
        {
            _onDisappear = true;
            // Stops monitoring only in clocking mode, and marks it for restart on the next appear
            // or resume.
            if (IsClockingMode && !_onRequestPermission)
            {
                _needStartMonitoring = true;
                StopMonitoringLocationUpdate();
            }
            // The stopped banner is set even when monitoring was not stopped.
            LoadingText = AppResource.LocationMonitoringStopped;
            LoadingBackColor = Color.Gray;
            if (Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing -= LuxandClockingPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StopListening();
            }
        }

        /// <summary>
        /// Moves the bottom layout up by the keyboard height so the input stays visible above the
        /// keyboard.
        /// </summary>
        private void LuxandClockingPage_KeyboardShowing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                var height = (e as KeyboardHeightEventArgs).Height;
                btm_layout.TranslateTo(0, -height);
            }
        }

        /// <summary>
        /// Mirrors OnDisappearing without the keyboard steps and also clears ServerUtcTime. Until
        /// the time is set again, the early-out check is skipped and Clocking reports invalid data.
        /// </summary>
        public void OnSleep()
        {
            _onDisappear = true;
            if (IsClockingMode && !_onRequestPermission)
            {
                _needStartMonitoring = true;
                StopMonitoringLocationUpdate();
            }
            LoadingText = AppResource.LocationMonitoringStopped;
            LoadingBackColor = Color.Gray;
            ServerUtcTime = null;
        }

        void ShowDetail_Tapped(object sender, EventArgs e)
        {
            ShowDetail = !ShowDetail;
        }

        /// <summary>
        /// Hides the keyboard and, on iOS, moves the bottom layout back to its resting position.
        /// </summary>
        void editComment_Unfocused(object sender, FocusEventArgs e)
        {
            DependencyService.Get<IHideKeyboard>()?.hideKeyboard();
            if (Device.RuntimePlatform == "iOS")
            {
                btm_layout.TranslateTo(0, 0);
            }
        }

        /// <summary>
        /// Same keyboard and layout reset as the comment editor, for the other entry field.
        /// </summary>
        void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            DependencyService.Get<IHideKeyboard>()?.hideKeyboard();
            if (Device.RuntimePlatform == "iOS")
            {
                btm_layout.TranslateTo(0, 0);
            }
        }

        /// <summary>
        /// Mirrors OnAppearing's monitoring restart but skips the iOS keyboard setup.
        /// </summary>
        public void OnResume()
        {
            _onDisappear = false;
            if (_needStartMonitoring && !_onRequestPermission)
            {
                StartMonitoringLocationUpdateAsync2();
                _needStartMonitoring = false;
            }
        }
    }
}
