/*
 * Drives a beacon check-in screen. When the page appears, when the refresh command runs, or when
 * Bluetooth turns on, it checks location permission, Bluetooth and GPS. It then loads the reader
 * list and the server time from the API and starts ranging one region per reader. Ranged beacons
 * are matched against that list by UUID, major and minor, and a match opens the photo clocking
 * page with the tracked clock value. A one-second timer advances that clock and animates three
 * signal indicators, and leaving the page or Bluetooth turning off stops ranging and lets the
 * timer end.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using MobileTAv4.Services.BeaconServices;
using MobileTAv4.Views;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;


namespace MobileTAv4.ViewModels
{
    public class BeaconCheckInOutPageViewModel : BaseViewModel
    {
        bool _isBluetoothAvailable;

        public bool IsBluetoothAvailable
        {
            get
            {
                return _isBluetoothAvailable;
            }
            set
            {
                _isBluetoothAvailable = value;
                OnPropertyChanged("IsBluetoothAvailable");
            }
        }

        bool _IsGPSOn;
        public bool IsGPSOn
        {
            get
            {
                return _IsGPSOn;
            }
            set
            {
                _IsGPSOn = value;
                OnPropertyChanged("IsGPSOn");
            }
        }

        /// <summary>
        /// The three signal flags are driven only by the timer in StartTimer, which lights them one
        /// more per second and then clears them.
        /// </summary>
        bool _signal1Visible;
        public bool Signal1Visible
        {
            get
            {
                return _signal1Visible;
            }
            set
            {
                _signal1Visible = value;
                OnPropertyChanged("Signal1Visible");
            }
        }

        bool _signal2Visible;
        public bool Signal2Visible
        {
            get
            {
                return _signal2Visible;
            }
            set
            {
                _signal2Visible = value;
                OnPropertyChanged("Signal2Visible");
            }
        }

        bool _signal3Visible;
        public bool Signal3Visible
        {
            get
            {
                return _signal3Visible;
            }
            set
            {
                _signal3Visible = value;
                OnPropertyChanged("Signal3Visible");
            }
        }

        /// <summary>
        /// Each read builds a new Command, and running it repeats the whole StartRangeBeacons
        /// sequence, including the permission, Bluetooth and GPS checks and both API calls.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    StartRangeBeacons();
                });
            }
        }

        string _beaconPings;

        public string BeaconPings
        {
            get
            {
                return _beaconPings;
            }
            set
            {
                _beaconPings = value;
                // Every assignment flips the color between Red and Blue, even if the text is
                // unchanged. Starting from Red, the first ping shows Blue, the second Red, and so
                // on.
                if (BeaconPingColor == Color.Red)
                {
                    BeaconPingColor = Color.Blue;
                }
                else
                {
                    BeaconPingColor = Color.Red;
                }
                OnPropertyChanged("BeaconPings");
            }
        }

        bool _isDebugOn;
        /// <summary>
        /// Toggled only by DebugTapped after a run of quick taps.
        /// </summary>
        public bool IsDebugOn
        {
            get
            {
                return _isDebugOn;
            }
            set
            {
                _isDebugOn = value;
                OnPropertyChanged("IsDebugOn");
            }
        }

        Color _beaconPingColor = Color.Red;
        public Color BeaconPingColor
        {
            get { return _beaconPingColor; }
            set
            {
                _beaconPingColor = value;
                OnPropertyChanged("BeaconPingColor");
            }
        }

        public ICommand DebugCommand
        {
            get
            {
                return new Command(() =>
                {
                    DebugTapped();
                });
            }
        }

        string _errorText;
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        bool _errorVisible;
        public bool ErrorVisible
        {
            get
            {
                return _errorVisible;
            }
            set
            {
                _errorVisible = value;
                OnPropertyChanged("ErrorVisible");
            }
        }

        bool _IsLoading = false;

        public bool IsLoading
        {
            get
            {
                return _IsLoading;
            }
            set
            {
                _IsLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Holds the readers that ranged beacons are matched against. StartRangeBeacons replaces it
        /// with a fresh empty list at the start and on every failure path, so a failed refresh
        /// leaves nothing for Current_DidRangeBeacons to match.
        /// </summary>
        List<IBeaconReaderData> BeaconList = new List<IBeaconReaderData>();
        INavigation _Navigation;

        #region No bindings
        bool _foundBeacon = false;
        bool _initSuccess = false;
        bool _isBeaconRaging = false;
        /// <summary>
        /// Keeps StartTimer from starting a second timer. The timer callback returns this flag, so
        /// clearing it ends the timer at its next tick.
        /// </summary>
        bool _isTimerOn = false;
        /// <summary>
        /// Step of the signal animation, cycling 1, 2, 3, 4 and back to 1.
        /// </summary>
        int _timerCount = 1;
        /// <summary>
        /// Time of the previous debug tap, with null until the first tap. The gap is measured
        /// between consecutive taps, not from the first one.
        /// </summary>
        DateTime? _DebugTapTimeStamp = null;
        int _DebugTapCount = 0;
        int _RequireDebugTapCount = 5;
        TimeSpan _debugTapInterval = TimeSpan.FromMilliseconds(1000);
        object forlock = new object();
        /// <summary>
        /// Starts at device time, is replaced by the parsed server time, and then advances one
        /// second per timer tick. It is the timestamp handed to the photo page on a match.
        /// </summary>
        DateTime _dateTime = DateTime.Now;
        #endregion

        IBluetoothLE _ble;
        public BeaconCheckInOutPageViewModel(INavigation nav)
        {
            _Navigation = nav;
            _ble = CrossBluetoothLE.Current;
            // CrossBluetoothLE.Current and CrossBeaconManager.Current are shared instances.
            // Removing before adding keeps this view model from being subscribed twice.
            _ble.StateChanged -= State_Changed;
            _ble.StateChanged += State_Changed;

            CrossBeaconManager.Current.DidRangeBeacons -= Current_DidRangeBeacons;
            CrossBeaconManager.Current.DidRangeBeacons += Current_DidRangeBeacons;
        }


        /// <summary>
        /// Set while a ranging event is being processed, so an event arriving meanwhile is skipped
        /// rather than handled in parallel.
        /// </summary>
        bool onRanged = false;
        private void Current_DidRangeBeacons(object sender, RangedRegionEventArgs e)
        {
            if (!onRanged)
            {
                onRanged = true;
                XBeacon[] beacon = e.Beacons;
                for(int i = 0; i< beacon.Length;i++)
                {
                    XBeacon itm = beacon[i];
                    // UUIDs are compared case-insensitively through ToLower. Major and minor are
                    // compared as text, so a reader's stored strings must equal the beacon values'
                    // ToString output exactly.
                    IBeaconReaderData foundInList = BeaconList != null && BeaconList.Count > 0 ? BeaconList.FirstOrDefault(x => x.uuid.ToLower() == itm.UUID.ToLower() && x.major == itm.Major.ToString() && x.minor == itm.Minor.ToString()) : null;
                    if (foundInList != null)
                    {
                        var main = ((MainPage)App.Current.MainPage);
                        // This assumes the app's main page is a MainPage. The loop stops at the
                        // first beacon in the event that matches a reader.
                        main.SetDetailPage(new BLEClockingPhotoPage(foundInList, _dateTime));
                        onRanged = false;
                        break;
                    }
                }
                // Clearing the flag after the loop lets the next ranging event be processed when
                // nothing matched.
                onRanged = false;
            }
        }


        void StartTimer()
        {
            if (!_isTimerOn)
            {
                _isTimerOn = true;
                // Device.StartTimer repeats the callback every second for as long as it returns
                // true.
                Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                {
                    // The clock advances on every tick, whatever the Bluetooth state.
                    _dateTime = _dateTime.AddSeconds(1);
                    // When Bluetooth is not on, all indicators are hidden and the step is reset on
                    // every tick. Otherwise a cycle runs over four ticks: step 1 lights one
                    // indicator, step 2 two, step 3 three, and step 4 clears them and returns to
                    // 1.
                    if (_ble.State != BluetoothState.On || _timerCount == 4)
                    {
                        Signal1Visible = false;
                        Signal2Visible = false;
                        Signal3Visible = false;
                        _timerCount = 1;
                    }
                    else if (_timerCount == 1)
                    {
                        Signal1Visible = true;
                        Signal2Visible = false;
                        Signal3Visible = false;
                        _timerCount++;
                    }
                    else if (_timerCount == 2) {
                        Signal1Visible = true;
                        Signal2Visible = true;
                        Signal3Visible = false;
                        _timerCount++;
                    }
                    else if (_timerCount == 3) {
                        Signal1Visible = true;
                        Signal2Visible = true;
                        Signal3Visible = true;
                        _timerCount++;
                    }

                    return _isTimerOn;
                });
            }
        }

        void State_Changed(object sender, Plugin.BLE.Abstractions.EventArgs.BluetoothStateChangedArgs e)
        {
            // Only the On and Off states act. On restarts the full start sequence, and Off stops
            // ranging and the timer.
            if (e.OldState != e.NewState)
            {
                switch (e.NewState)
                {
                    case BluetoothState.Unknown:
                        break;
                    case BluetoothState.Unavailable:
                        break;
                    case BluetoothState.Unauthorized:
                        break;
                    case BluetoothState.TurningOn:
                        break;
                    case BluetoothState.TurningOff:
                        break;
                    case BluetoothState.On:
                        StartRangeBeacons();
                        break;
                    case BluetoothState.Off:
                        StopRangeBeacons();
                        break;
                    default:
                        break;
                }
            }
        }

        public void OnAppear()
        {
            StartRangeBeacons();
        }

        async void StartRangeBeacons()
        {
            // Without location permission nothing else runs, and the only effect is the alert in
            // the else branch.
            var isAllGranted = await Utility.AllPermissionGrantedAsync(Plugin.Permissions.Abstractions.Permission.Location);
            if (isAllGranted)
            {
                BeaconList = new List<IBeaconReaderData>();
                ErrorText = string.Empty;
                // Bluetooth counts as usable only when the adapter is both available and switched
                // on.
                IsBluetoothAvailable = _ble.IsAvailable && _ble.IsOn;
                IsGPSOn = CrossLocationManager.IsGeolocatorReady;

                if (!IsBluetoothAvailable || !IsGPSOn)
                {
                    ErrorVisible = true;
                    List<string> errmsgs = new List<string>();
                    if (!IsBluetoothAvailable)
                    {
                        errmsgs.Add(LocaleResource.msgPleaseTurnOnBluetooth);
                    }
                    if (!IsGPSOn)
                    {
                        errmsgs.Add(LocaleResource.msgPleaseTurnOnGPS);
                    }
                    // ErrorText was cleared above, so this sets it. When both Bluetooth and GPS
                    // are missing, the two messages appear on separate lines.
                    ErrorText += string.Join(Environment.NewLine, errmsgs);
                    return;
                }

                IsLoading = true;
                //get readers
                var res = await MobileTA_API_Service.GetIBeaconReaders();
                // A successful result whose Data is null or is not a List of readers gives no
                // error. BeaconList then stays empty, so the ranging block below is skipped, yet
                // ErrorVisible is still set to false.
                if (res.Success)
                {
                    if (res.Data != null && res.Data is List<IBeaconReaderData>)
                    {
                        BeaconList = (res.Data as List<IBeaconReaderData>) ?? new List<IBeaconReaderData>();
                        if (BeaconList == null || BeaconList.Count == 0)
                        {
                            BeaconList = new List<IBeaconReaderData>();
                            IsLoading = false;
                            ErrorVisible = true;
                            ErrorText = LocaleResource.BeaconNotFound;
                            return;
                        }
                    }
                }
                else
                {
                    BeaconList = new List<IBeaconReaderData>();
                    IsLoading = false;
                    ErrorVisible = true;
                    ErrorText = LocaleResource.GetBeaconDataFail;
                    return;
                }

                //get server time
                var serverTime = await MobileTA_API_Service.GetServerTime();
                // Loading ends once the server-time call returns, whether or not it succeeded.
                IsLoading = false;
                if (serverTime.Success)
                {
                    var res2 = serverTime.Data as ServerTimeData;
                    IsLoading = false;
                    DateTime dateTime;
                    // The server's local time is parsed with en-US culture rules. Text that does
                    // not parse is treated the same as a failed call.
                    if (DateTime.TryParse(res2.localTime, new CultureInfo("en-US"), DateTimeStyles.None, out dateTime))
                    {
                        // From here on, the timer counts forward from server time instead of
                        // device time.
                        _dateTime = dateTime;
                    }
                    else
                    {
                        BeaconList = new List<IBeaconReaderData>();
                        IsLoading = false;
                        ErrorVisible = true;
                        ErrorText = LocaleResource.GetServerTimeFail;
                        return;
                    }
                }
                else
                {
                    BeaconList = new List<IBeaconReaderData>();
                    IsLoading = false;
                    ErrorVisible = true;
                    ErrorText = LocaleResource.GetServerTimeFail;
                    return;
                }

                ErrorVisible = false;
                // Ranging starts only if it is not already running and there is at least one
                // reader. The handler is attached again because StopRangeBeacons detaches it.
                if (!CrossBeaconManager.Current.IsRanging && BeaconList != null && BeaconList.Count > 0)
                {
                    //start ranging
                    CrossBeaconManager.Current.DidRangeBeacons -= Current_DidRangeBeacons;
                    CrossBeaconManager.Current.DidRangeBeacons += Current_DidRangeBeacons;
                    foreach (var itm in BeaconList)
                    {
                        ushort major, minor;
                        // A reader whose major or minor text is not a whole number from 0 to 65535
                        // gets no region and can never be matched.
                        if (ushort.TryParse(itm.major, out major) && ushort.TryParse(itm.minor, out minor))
                        {
                            CrossBeaconManager.Current.StartRanging(new XRegion(itm.deviceId, itm.uuid, major, minor));
                        }
                    }
                    // If a timer from an earlier start is still running, this call does nothing.
                    StartTimer();
                }
            }
            else 
            {
                // The alert appears only while the beacon page is the current page, so a start
                // triggered by a Bluetooth state change on another page shows nothing.
                if(App.CurrentPageIs(typeof(BeaconCheckInOutPage))) 
                { 
                    await App.Current.MainPage.DisplayAlert(LocaleResource.Warning, LocaleResource.msgLocationPermissionRequire, LocaleResource.OK);
                }
            }  
        }


        public void OnDisAppear()
        {
            StopRangeBeacons();
        }

        void StopRangeBeacons()
        {
            // StopRanging is called only while ranging is active.
            if (CrossBeaconManager.Current.IsRanging)
            {
                CrossBeaconManager.Current.StopRanging();
            }
            // This removes the ranging handler; StartRangeBeacons adds it back when ranging
            // starts again after OnDisAppear or Bluetooth Off.
            CrossBeaconManager.Current.DidRangeBeacons -= Current_DidRangeBeacons;
            // The timer is not cancelled here. It ends when its next tick returns this false
            // value.
            _isTimerOn = false;
        }


        void DebugTapped()
        {
            DateTime currentTS = DateTime.Now;
            if (_DebugTapTimeStamp == null)
            {
                _DebugTapCount = 1;
                _DebugTapTimeStamp = currentTS;
            }
            else
            {
                TimeSpan delta = currentTS - _DebugTapTimeStamp.Value;
                _DebugTapTimeStamp = currentTS;
                // Example: five taps, each within 1000 ms of the one before, raise the count from
                // 1 to 5, and the fifth tap turns debug on. Five more quick taps bring the count
                // to 10 and turn it off again. A gap longer than a second resets the count to 1.
                if (delta <= _debugTapInterval)
                {
                    _DebugTapCount++;
                    if (_DebugTapCount % _RequireDebugTapCount == 0)
                    {
                        IsDebugOn = !IsDebugOn;
                    }
                }
                else
                {
                    _DebugTapCount = 1;
                }
            }
        }
    }
}
