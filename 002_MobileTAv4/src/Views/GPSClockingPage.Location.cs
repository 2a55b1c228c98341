/*
 * Runs the location side of the GPS clocking page. It resets the page, asks for location
 * permission, checks that GPS is on (except on iOS), loads the employee's clocking settings and
 * preset areas from the server, then starts a LocationManager2 whose fixes go to UpdateLocation.
 * Each accepted fix moves the user's pin, finds the preset circles that contain it, picks the
 * preset or geocoded address to show, and decides whether clocking is allowed. Reverse geocoding
 * runs one request at a time, and after the first one only once the user has moved a set distance.
 * A one-second timer moves the server clock forward from the device tick count.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using FFImageLoading.Transformations;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace MobileTAv4.Views
{
    public partial class GPSClockingPage : ContentPage, INotifyPropertyChanged, IPageManager, IPageLifecycle
    {

        /// <summary>
        /// Runs the start-up steps in order. Each step that fails shows red text with a
        /// tap-to-retry hint and returns, leaving _needStartMonitoring as it was. Only a full
        /// success clears _needStartMonitoring, in the last queued action.
        /// </summary>
        private async void StartMonitoringLocationUpdateAsync2()
        {
            // The reset is queued on the main thread, and the method goes on to the permission
            // request without waiting for it.
            Device.BeginInvokeOnMainThread(() =>
            {
                _onDisappear = false;
                // With no pin reference, the next fix makes UpdatePin build a new pin and centre
                // the map again.
                _myLocationPin = null;
                map?.Pins?.Clear();
                map?.Circles?.Clear();

                IsLoading = true;
                CanClocking = false;

                _currentPosition = null;
                LoadingText = AppResource.CheckingPermission;
                LoadingBackColor = Color.Gray;

                ServerUtcTime = null;
                _defaultOffset = 0;
                // An empty preset list makes GetPresetAreaEntered match nothing until server data
                // replaces it.
                _presetAreas = new List<PresetLocationViewDTO>();
                // A null last-geocoded position makes the first fix request an address no matter
                // the distance.
                _lastGettingPosition = null;
                _updateAddressCount = 0;

            });

            // Set for as long as the permission prompt is being awaited.
            _onRequestPermission = true;
            var statusPermission = await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());
            _onRequestPermission = false;
            if (statusPermission != PermissionStatus.Granted)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    CanClocking = false;
                    LoadingText = AppResource.PlsAllowLocationPermission + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            // iOS skips this check. On other platforms, geolocation that is either unavailable or
            // switched off stops start-up with the turn-on-GPS message.
            if (Device.RuntimePlatform != Device.iOS && (!CrossGeolocator.Current.IsGeolocationAvailable || !CrossGeolocator.Current.IsGeolocationEnabled))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    CanClocking = false;
                    LoadingText = AppResource.PlsTurnOnGPS + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
                CanClocking = false;
                LoadingText = AppResource.LoadDataFromServer;
                LoadingBackColor = Color.Gray;
            });

            // Kept for UpdatePin, which draws the pin icon from the profile picture and labels it
            // with the profile name.
            _userProfile = App.UserProfile;

            TaskResult result = await LoadingAndInitialDataAsync();
            if (!result.Result)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CanClocking = false;
                    LoadingText = result.Message + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });

                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
                LoadingText = AppResource.StartLocationMonitoring;
                LoadingBackColor = Color.Gray;
                CanClocking = false;
            });

            _locationUpdateCount = 0;
            _locationManager = new LocationManager2();
            // Every fix from the manager goes to UpdateLocation, which drops null fixes and fixes
            // with a zero coordinate.
            _locationManager.LocationUpdated = (position) =>
            {
                UpdateLocation(position);
            };

            _onRequestPermission = true;
            // Asks for medium accuracy, one-second updates and fused location. A false result is
            // shown as a permission problem.
            var locationManaget2Start = await _locationManager.StartMonitoringAsync(new LocationManager2.MonitoringOptions()
            {
                DesiredAccuracy = GeolocationAccuracy.Medium,
                LocationInterval = TimeSpan.FromMilliseconds(1000),
                UseFuseLocation = true
            });
            _onRequestPermission = false;
            
            if (!locationManaget2Start)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    CanClocking = false;
                    LoadingText = AppResource.PlsAllowLocationPermission + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });

                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                LoadingText = AppResource.WaitForLoactionUpdate;
                LoadingBackColor = Color.Gray;
                CanClocking = false;
                _needStartMonitoring = false;
            });
        }


        /// <summary>
        /// Fetches the page data for the signed-in employee. On failure it returns the server
        /// message, or the HTTP status code as text when that message is blank. On success it
        /// applies the settings, stores the time values and starts the clock timer.
        /// </summary>
        private async Task<TaskResult> LoadingAndInitialDataAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                LoadingText = AppResource.LoadDataFromServer;
                LoadingBackColor = Color.Gray;
            });

            var initData = await APIv4.GetGPSClockingPageData(App.UserProfile.employeeId);
            if (!initData.IsSuccess)
            {
                return new TaskResult(false, string.IsNullOrWhiteSpace(initData.ResultMessage) ? initData.HttpStatusCode.ToString() : initData.ResultMessage);
            }

            // _gpsSetting is assigned inside this queued action, so it stays unset until the main
            // thread runs it. Code that reads _gpsSetting, such as UpdateCanClocking, depends on
            // that.
            Device.BeginInvokeOnMainThread(() =>
            {
                _gpsSetting = initData.ResultData;
                if (initData.ResultData == null) return;

                // Reduces each preset entry to its presetLocation. These are the areas used for
                // circles and hit tests.
                _presetAreas = initData.ResultData.PresetLocations.Select(x => x.presetLocation).ToList();
                ProjectInputVisible = initData.ResultData.UseProject;
                TemperatureVisible = initData.ResultData.InputClockingTemperature;

                CanFillDetail = initData.ResultData.FaceVerificationMode == 1;
                // The detail section is shown only when face verification mode is 1 and projects
                // are in use.
                ShowDetail = initData.ResultData.FaceVerificationMode == 1 && initData.ResultData.UseProject;

                IsWfh = initData.ResultData.AllowWorkFromHome;

                DrawPresetCircles(_presetAreas);
            });

            if (initData.ResultData != null)
            {
                ServerUtcTime = initData.ResultData.UtcTime;
                EnableOnsite = initData.ResultData.AllowOnsiteClocking;
                _serverTimeUtcInit = initData.ResultData.UtcTime;
                // Whole seconds between server local time and UTC. For example, local 14:00 and
                // UTC 07:00 give 25200. UpdateAddress uses this value when no address is known.
                _defaultOffset = (int)(initData.ResultData.LocalTime - initData.ResultData.UtcTime).TotalSeconds;
            }

            // Called even when ResultData is null. Each call replaces the earlier timer.
            StartTimer();

            return new TaskResult(true);
        }


        /// <summary>
        /// Uses the current tick count as a generation token. The closure keeps its own copy, and
        /// when a later call overwrites _currentTimerTickTimeStamp the older timer's CountTime
        /// returns false. Returning false makes Device.StartTimer stop repeating, so only the
        /// newest timer keeps running.
        /// </summary>
        private void StartTimer()
        {
            _currentTimerTickTimeStamp = Environment.TickCount;
            int timerTickTimeStamp = _currentTimerTickTimeStamp;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                return CountTime(timerTickTimeStamp);
            });
        }


        /// <summary>
        /// Works out server time as the initial server UTC plus the milliseconds since this timer
        /// started. For example, 08:00:00 plus a tick difference of 5000 gives 08:00:05. Returns
        /// false for a stale token, which ends that timer.
        /// </summary>
        private bool CountTime(int timerTickTimeStamp)
        {
            if (timerTickTimeStamp != _currentTimerTickTimeStamp) return false;

            if (_serverTimeUtcInit != null)
            {
                ServerUtcTime = _serverTimeUtcInit.Value.Add(TimeSpan.FromMilliseconds(Environment.TickCount - timerTickTimeStamp));
            }
            return true;

        }

        /// <summary>
        /// For each preset with a positive radius, adds one circle and one place pin. The circle is
        /// tagged with the preset id as an int, and the pin is tagged with the preset DTO. Presets
        /// whose id already appears among circle tags are skipped, so repeated calls add no
        /// duplicates.
        /// </summary>
        private void DrawPresetCircles(List<PresetLocationViewDTO> presetAreas)
        {
            if (map != null)
            {
                // Locks on the map object, so this work is serialised with any other code that
                // locks the same map.
                lock (map)
                {
                    if (presetAreas != null && presetAreas.Count > 0)
                    {
                        foreach (PresetLocationViewDTO preset in presetAreas)
                        {
                            if (preset.radius > 0 && !map.Circles.Any(x => (int)x.Tag == preset.id))
                            {
                                var circle = new Circle()
                                {
                                    Tag = preset.id,
                                    StrokeWidth = 2,
                                    StrokeColor = _favAreaStrokeColor,
                                    FillColor = _favAreaFillColor,
                                    Center = new Position(preset.latitude, preset.longitude),
                                    Radius = Xamarin.Forms.GoogleMaps.Distance.FromMeters(preset.radius)
                                };

                                map.Circles.Add(circle);

                                var pin = new Pin()
                                {
                                    Type = PinType.Place,
                                    Label = preset.name,
                                    Address = preset.location,
                                    Position = circle.Center,
                                    Tag = preset
                                };
                                map.Pins.Add(pin);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops LocationManagerServices monitoring, then detaches both position handlers below
        /// once the stop has been awaited.
        /// </summary>
        private async void StopMonitoringLocationUpdateAsync()
        {
            await LocationManagerServices.StopMonitoringLocationAsync();
            LocationManagerServices.PositionChanged -= CrossLocationManager_PositionChanged;
            LocationManagerServices.PositionError -= CrossLocationManager_PositionError;
        }

        /// <summary>
        /// Stops the LocationManager2 instance, if start-up got far enough to create one.
        /// </summary>
        private void StopMonitoringLocationUpdate()
        {
            _locationManager?.StopMonitoring();
        }

        /// <summary>
        /// Stops the LocationManager2 instance and shows the error value's name in red. It sets the
        /// properties directly, not through the main-thread queue.
        /// </summary>
        private void CrossLocationManager_PositionError(object sender, PositionErrorEventArgs e)
        {
            StopMonitoringLocationUpdate();

            LoadingText = e.Error.ToString();
            LoadingBackColor = Color.Red;
            CanClocking = false;
        }

        /// <summary>
        /// Converts the plugin's Position into a CTALocation, so both location sources share one
        /// update path.
        /// </summary>
        private void CrossLocationManager_PositionChanged(object sender, PositionEventArgs e)
        {
            UpdateLocation(new LocationManager2.CTALocation()
            {
                Latitude = e.Position.Latitude,
                Longitude = e.Position.Longitude,
                Altitude = e.Position.Altitude,
                Timestamp = e.Position.Timestamp,
                IsFromMockProvider = e.Position.IsFromMockProvider,
            });
        }

        /// <summary>
        /// Handles one fix. It ignores null fixes and any fix whose latitude or longitude is
        /// exactly 0. The lock handles fixes one at a time. UpdatePreset must run before
        /// UpdateAddress because it picks the preset that UpdateAddress shows.
        /// </summary>
        public void UpdateLocation(LocationManager2.CTALocation position)
        {
            if(position == null || position.Latitude == 0 || position.Longitude == 0) return;

            lock (_lockPositionChange)
            {
                // เช็คว่า ์page โดนปิดรึยัง
                if (_onDisappear) return;

                _locationUpdateCount++;

                if (_currentPosition == null)
                {
                    // Created lazily after a reset and then reused, so the selection flags and
                    // chosen preset carry over from fix to fix.
                    _currentPosition = new CurrentLocationData2();
                }
                _currentPosition.currentPosition = position;
                _currentPosition.updateCount++;

                UpdatePin(_currentPosition);
                UpdatePreset(_currentPosition);
                UpdateAddress(_currentPosition);
                UpdateAltAddress();

                SetDebugLog2(_currentPosition);

                // Runs last. It returns at once if a request is already running or the user has
                // not moved far enough.
                CheckAndGetNewAddress(_currentPosition);
            }
        }

        /// <summary>
        /// On the first fix, builds the user's pin with an icon one sixth of the screen width in
        /// pixels (1080 gives 180). It labels the pin with the display name, falling back to the
        /// full name, and centres the map without animation. Later fixes only move the pin, so the
        /// map is not centred again.
        /// </summary>
        private void UpdatePin(CurrentLocationData2 position)
        {
            if (position == null) return;

            var p = new Position(position.currentPosition.Latitude, position.currentPosition.Longitude);

            if (_myLocationPin == null)
            {
                var imageWidth = App.Display.WidthPx / 6;
                var s = Drawing2DServices.DrawMapPinStream(_userProfile.picture, imageWidth, 8, MapPinModel.PinColor.Gray, false);
                _myLocationPin = new Pin
                {
                    Type = PinType.Place,
                    Label = !string.IsNullOrWhiteSpace(_userProfile.displayFullname) ? _userProfile.displayFullname : _userProfile.fullname,
                    Address = AppResource.YouAreHere,
                    Tag = "MyLocationPin",
                    Icon = BitmapDescriptorFactory.FromStream(s)
                };
                map.Pins.Add(_myLocationPin);
                map.MoveToRegion(Xamarin.Forms.GoogleMaps.MapSpan.FromCenterAndRadius(p, _mapDistance), false);
            }
            _myLocationPin.Position = p;
        }

        /// <summary>
        /// Recomputes which presets contain the fix and keeps or replaces the chosen preset. It
        /// then colours the circles and reassesses whether clocking is allowed.
        /// </summary>
        private void UpdatePreset(CurrentLocationData2 position)
        {
            List<int> oldPresetId = new List<int>();
            List<int> newPresetId = new List<int>();

            if (position.enteredPresets != null)
            {
                if (position.enteredPresets.Any(x => x.presetLocation != null))
                {
                    oldPresetId.AddRange(position.enteredPresets.Where(x => x.presetLocation != null).Select(x => x.presetLocation.id).Distinct());
                }
            }

            position.enteredPresets = GetPresetAreaEntered(position.currentPosition.Latitude, position.currentPosition.Longitude);
            if(position.enteredPresets != null)
            {
                if (position.enteredPresets.Any(x => x.presetLocation != null))
                {
                    newPresetId.AddRange(position.enteredPresets.Where(x => x.presetLocation != null).Select(x => x.presetLocation.id).Distinct());
                }
            }

            if (OnSelectAddress)
            {
                // Compares the old and new id sets in both directions. {3,5} against {5,3} gives
                // no refresh, while {3} against {3,4} refreshes the open address list.
                if (oldPresetId.Count() != newPresetId.Count() || oldPresetId.Any(x => !newPresetId.Contains(x)) || newPresetId.Any(x => !oldPresetId.Contains(x)))
                {
                    UpdateGeoList();
                }
            }

            // The nearest entered preset is the one whose centre has the smallest distance to the
            // fix, or null when none is entered.
            GeoModel nearestPreset = (position.enteredPresets != null && position.enteredPresets.Count > 0) ? position.enteredPresets.OrderBy(x => GeolocatorUtils.CalculateDistance(position.currentPosition.Latitude, position.currentPosition.Longitude, x.latitude, x.longitude, Plugin.Geolocator.Abstractions.GeolocatorUtils.DistanceUnits.Kilometers)).First() : null;
            // The current preset is kept only if the user picked a location, or picked a preset
            // that still contains the fix. Otherwise the nearest one replaces it and is marked as
            // not chosen by the user. For example, if the user picked preset 7 and then walks out
            // of circle 7 into circle 9, the preset becomes 9.
            if (!position.locationSelected && (position.preset == null || !position.presetSelected || (position.preset != null && (position.enteredPresets == null || position.enteredPresets.Any(x => x.IsPreset && x.presetLocation != null && x.presetLocation.id == position.preset.id) == false))))
            {
                position.preset = nearestPreset?.presetLocation;
                position.presetSelected = false;
            }

            if (map.Circles != null && map.Circles.Count > 0)
            {
                foreach (var circle in map.Circles)
                {
                    // Highlights only the circle whose int tag equals the chosen preset id. All
                    // other circles go back to the normal colours.
                    if (circle.Tag != null && circle.Tag is int && position != null && position.preset != null && (int)circle.Tag == position.preset.id)
                    {
                        circle.StrokeColor = _favAreaEnteredStrokeColor;
                        circle.FillColor = _favAreaEnteredFillColor;
                    }
                    else
                    {
                        circle.StrokeColor = _favAreaStrokeColor;
                        circle.FillColor = _favAreaFillColor;
                    }
                }
            }

            UpdateCanClocking();
        }

        /// <summary>
        /// Chooses the shown address. A chosen preset that the fix is inside comes first. Next is
        /// the first geocoded address, unless the user picked a location and this is not a fresh
        /// geocode. If neither applies, the address is cleared and the server's default offset is
        /// used. The timezone offset is the raw offset plus the DST offset.
        /// </summary>
        private void UpdateAddress(CurrentLocationData2 position, bool isNewGeo = false)
        {
            // enteredPresets is never null here, because UpdatePreset always assigns a list from
            // GetPresetAreaEntered.
            var preset = position.preset != null ? position.enteredPresets.FirstOrDefault(x => x.presetLocation != null && x.presetLocation.id == position.preset.id) : null;
            if (preset != null)
            {
                TitleAddressVisible = !string.IsNullOrWhiteSpace(preset.title);
                TitleAddress = preset.title;
                AddressText = preset.address;
                position.timezoneId = preset.tzId;
                position.timezoneOffset = preset.tzRawOffset + preset.tzDstOffset;
            }
            else
            {
                if (position.geoAddresses != null && position.geoAddresses.Count > 0)
                {
                    TitleAddress = null;
                    TitleAddressVisible = false;
                    // A fresh geocode (isNewGeo) overrides a location the user picked and clears
                    // that pick.
                    if (isNewGeo || !position.locationSelected)
                    {
                        AddressText = position.geoAddresses.First().address;
                        position.timezoneId = position.geoAddresses.First().tzId;
                        position.timezoneOffset = position.geoAddresses.First().tzRawOffset + position.geoAddresses.First().tzDstOffset;
                        position.locationSelected = false;
                    }
                }
                else
                {
                    TitleAddressVisible = false;
                    TitleAddress = null;
                    AddressText = null;
                    position.timezoneId = null;
                    position.timezoneOffset = _defaultOffset;
                }
            }

            // Clocking is blocked only in preset-only mode, with work from home not allowed, when
            // not onsite and no preset is chosen. Otherwise it needs a non-empty address.
            Device.BeginInvokeOnMainThread(() =>
            {
                bool inArea;
                if (_gpsSetting.OnlyPresetLocation && !_gpsSetting.AllowWorkFromHome && !_isOnsite && _currentPosition.preset == null)
                {
                    inArea = false;
                    LoadingText = AppResource.CannotClockingOutsidePreset;
                    LoadingBackColor = Color.Red;
                }
                else
                {
                    inArea = true;
                }

                CanClocking = (inArea && !string.IsNullOrEmpty(AddressText));
                HasAddress = !string.IsNullOrEmpty(AddressText);
            });

        }

        /// <summary>
        /// Uses the same blocking rule as UpdateAddress. When that rule passes, it clears the
        /// message and allows clocking if an address is set when the queued action runs.
        /// </summary>
        private void UpdateCanClocking()
        {
            if (_gpsSetting.OnlyPresetLocation && !_gpsSetting.AllowWorkFromHome && !_isOnsite && _currentPosition.preset == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CanClocking = false;
                    LoadingText = AppResource.CannotClockingOutsidePreset;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                CanClocking = (!string.IsNullOrEmpty(AddressText));
                LoadingText = string.Empty;
                LoadingBackColor = Color.Gray;
            });
        }

        /// <summary>
        /// Shows the alternative-address option when there is more than one candidate in total, or
        /// at least one preset is entered. For example, 0 presets and 1 geocode give false, while 1
        /// preset and 0 geocodes give true.
        /// </summary>
        private void UpdateAltAddress()
        {
            int total = 0;
            if (_currentPosition != null && _currentPosition.enteredPresets != null)
            {
                total += _currentPosition.enteredPresets.Count;
            }

            if (_currentPosition != null && _currentPosition.geoAddresses != null)
            {
                total += _currentPosition.geoAddresses.Count;
            }

            HasAlterAddress = total > 1 || (_currentPosition != null && _currentPosition.enteredPresets != null && _currentPosition.enteredPresets.Count > 0);
        }


        /// <summary>
        /// The lock makes checking and setting _onGetAddress one step, so only one geocode request
        /// runs at a time. Each request notes its start time in _lastEnteringTime, and a reply
        /// older than the latest start is dropped before it touches the address.
        /// </summary>
        private async void CheckAndGetNewAddress(CurrentLocationData2 position)
        {
            lock (lockGetAddress)
            {
                if (_onGetAddress) return;

                if (_lastGettingPosition != null)
                {
                    var distance = GeolocatorUtils.CalculateDistance(position.currentPosition.Latitude, position.currentPosition.Longitude, _lastGettingPosition.Latitude, _lastGettingPosition.Longitude, Plugin.Geolocator.Abstractions.GeolocatorUtils.DistanceUnits.Kilometers);
                    // The distance comes back in kilometres and is turned into metres. For
                    // example, 0.012 km is 12 m, which is compared with
                    // _distanceToRequestGeoMeters.
                    if ((distance * 1000) < _distanceToRequestGeoMeters)
                        return;
                }

                _onGetAddress = true;
            }

            DateTime enteringTime = DateTime.Now;
            _lastEnteringTime = enteringTime;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
                CanClocking = false;
                LoadingText = AppResource.GetLocationData;
                LoadingBackColor = Color.Gray;
            });

            _updateAddressCount++;
            var geocodes = await RequestGeoCodesAsync(position.currentPosition.Latitude, position.currentPosition.Longitude);

            // The position is recorded even when the lookup returned nothing, so a failed lookup
            // is not repeated until the user moves the threshold distance again.
            _onGetAddress = false;
            _lastGettingPosition = position.currentPosition;

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                if (_lastEnteringTime != null && enteringTime < _lastEnteringTime)
                {
                    return;
                }

                // An empty result is stored as null, so UpdateAddress falls back to the preset or
                // clears the address.
                if (geocodes != null && geocodes.Count > 0)
                {
                    position.geoAddresses = geocodes;
                }
                else
                {
                    position.geoAddresses = null;
                }

                // Passes isNewGeo as true, so the fresh first result replaces any location the
                // user picked.
                UpdateAddress(position, true);
                UpdateAltAddress();

                if (OnSelectAddress)
                {
                    UpdateGeoList();
                }
            });
        }

        /// <summary>
        /// Geocodes the current fix whatever the distance, then refreshes the address list. It
        /// needs _currentPosition to hold a fix, and it moves the distance anchor only when results
        /// came back.
        /// </summary>
        private async void GetGeoBeforeSelectAsync()
        {
            IsLoading = true;
            var geocodes = await RequestGeoCodesAsync(_currentPosition.currentPosition.Latitude, _currentPosition.currentPosition.Longitude);

            IsLoading = false;
            if (geocodes != null && geocodes.Count > 0)
            {
                _lastGettingPosition = _currentPosition.currentPosition;
                _currentPosition.geoAddresses = geocodes;
            }
            else
            {
                _currentPosition.geoAddresses = null;
            }

            UpdateGeoList();
        }

        /// <summary>
        /// Returns the presets whose centre lies within their radius in metres, counting the
        /// boundary, ordered from nearest to farthest. It returns an empty list, never null.
        /// </summary>
        private List<GeoModel> GetPresetAreaEntered(double lat, double lng)
        {
            List<GeoModel> results = new List<GeoModel>();
            if (_presetAreas != null && _presetAreas.Count > 0)
            {
                var entered = new List<PresetDistanceMapping>();
                foreach (PresetLocationViewDTO preset in _presetAreas)
                {
                    var distance = GeolocatorUtils.CalculateDistance(lat, lng, preset.latitude, preset.longitude, Plugin.Geolocator.Abstractions.GeolocatorUtils.DistanceUnits.Kilometers) * 1000;

                    if (distance <= preset.radius)
                    {
                        entered.Add(new PresetDistanceMapping(distance, preset.id));
                    }
                }

                if (entered.Count > 0)
                {
                    // ใน กรณี ที่ อยู่ ทับ ๆ กัน ให้ เลือก พื้นที่ เชค อิน ที่ ใกล้ ที่ สุด
                    foreach (PresetDistanceMapping preset in entered.OrderBy(x => x.distance))
                    {
                        // Looks up the full preset by id. If two presets share an id, the first
                        // one is used.
                        PresetLocationViewDTO info = _presetAreas != null && _presetAreas.Count > 0 ? _presetAreas.FirstOrDefault(p => p.id == preset.presetId) : null;
                        if(info != null)
                        {
                            results.Add(new GeoModel(info));
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Highlights the circle of the picked item, or resets all circles for a non-preset or null
        /// item. It does not change _currentPosition.preset, which UpdateCanClocking still checks.
        /// </summary>
        private void SetPresetAreaEntered(GeoModel model)
        {
            if (map.Circles != null && map.Circles.Count > 0)
            {
                foreach (var circle in map.Circles)
                {
                    if (circle.Tag != null && circle.Tag is int && model != null && model.presetLocation != null && (int)circle.Tag == model.presetLocation.id)
                    {
                        circle.StrokeColor = _favAreaEnteredStrokeColor;
                        circle.FillColor = _favAreaEnteredFillColor;
                    }
                    else
                    {
                        circle.StrokeColor = _favAreaStrokeColor;
                        circle.FillColor = _favAreaFillColor;
                    }
                }
            }

            UpdateCanClocking();
        }


        /// <summary>
        /// Passes the alternative geocoding URL from the settings, or null when there are no
        /// settings yet. A failed or empty response gives an empty list.
        /// </summary>
        private async Task<List<GeoModel>> RequestGeoCodesAsync(double lat, double lng)
        {

            List<GeoModel> geoModels = new List<GeoModel>();
            string urlOverride = _gpsSetting?.AlterUrlForGetGeolocation;

            var response = await APIv4.GetGeocodesAsync(lat, lng, urlOverride);
            if (response.IsSuccess && response.ResultDatas != null && response.ResultDatas.Count > 0)
            {
                foreach (var geo in response.ResultDatas)
                {
                    geoModels.Add(new GeoModel(geo));
                }
            }

            return geoModels;
        }

        /// <summary>
        /// Keeps a single selection: it clears the earlier selected item in GeoList, marks the new
        /// one, then highlights its circle.
        /// </summary>
        private void lstAddress_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GeoModel)
            {
                GeoModel info = e.SelectedItem as GeoModel;
                if (info != null)
                {
                    var preSelect = GeoList != null ? GeoList.FirstOrDefault(x => x.IsSelected) : null;
                    if (preSelect != null)
                    {
                        preSelect.IsSelected = false;
                    }

                    info.IsSelected = true;
                    SetPresetAreaEntered(info);
                }
            }
        }

        private void BtnCheckIn_Clicked(object sender, EventArgs e)
        {
            // Starts the clock-in flow in the in mode.
            VaidateEndTimeAndClockingAsync(_modeIn);
        }
    }

}
