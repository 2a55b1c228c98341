/*
 * View model for a filter page that picks a tracking, an organization and a room, then starts a
 * counting. Each of the three toggle commands flips a selected flag and its section's visibility.
 * Each list command opens its picker page only while that flag is on, awaits the
 * TaskCompletionSource the page completes, stores the pick in _filter and raises the matching
 * value property. StartCounting checks for a tracking number, loads the asset and starts the
 * tracking. It then submits the tracking detail, publishes the last filter as a user setting and
 * hands a ProductCountingPage to OnPushPage. _reportMode picks the title and button text, and in
 * StartAsset it also pushes the movement report page first.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Model;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Services.Navigation;
using MobileTAv4.Services.ScanTemperature;
using MobileTAv4.Views;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.Geolocator;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetCountingFilterPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Fixed at construction: it picks PageTitle and ButtonText, is passed as IsReport to every
        /// list page, and decides whether StartAsset pushes AssetMovementReportPage.
        /// </summary>
        bool _reportMode;
        /// <summary>
        /// Raised with the finished ProductCountingPage at the end of StartAsset; this class does
        /// not push that page itself, so a subscriber has to.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// The value getters read _filter.Tracking and _filter.Organization with no null check,
        /// while MinozoRoom is read with ?. because ShowOrganizationPickerPage resets it to null.
        /// </summary>
        AssetCountingFilterModel _filter = new AssetCountingFilterModel();

        bool _isLoading = false;
        /// <summary>
        /// Set true before each command's async work and false after it, so it stays true while a
        /// picker page is open and its result is awaited.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged();
            }
        }

        public AssetCountingFilterPageViewModel(bool reportMode)
        {
            _reportMode = reportMode;
            StartCountingCommand = new Command(StartCounting);
            PushTrackingListPageCommand = new Command(OnTrackingList);
            TrackingToggleCommand = new Command(OnTrackingListToggle);
            TrackingOrgnizationToggleCommand = new Command(OnOrganizationListToggle);
            TrackingRoomToggleCommand = new Command(OnRoomListToggle);

            PushOrganizationListPageCommand = new Command(OnOrganizationList);
            PushRoomListPageCommand = new Command(OnRoomList);
        }

        /// <summary>
        /// No change notice is ever raised for these two, which is enough because _reportMode never
        /// changes after construction.
        /// </summary>
        public string PageTitle => (_reportMode) ? AppResources.AssetMovementReport : AppResources.ScanTemperature;
        public string ButtonText => (_reportMode) ? AppResources.CheckingReport : AppResources.StartScanTemperature;

        public string AssetCountingValue
        {
            get { return _filter.Tracking.TrackingNo; }
        }

        public string StatusValue
        {
            get { return _filter.Tracking.StatusNo; }
        }
        public string OrganizationValue
        {
            get { return _filter.Organization.OrgCode; }
        }
        public string RoomValue
        {
            get { return _filter.MinozoRoom?.RoomCode; }
        }

        /// <summary>
        /// Chevron up while the tracking section is selected (open), down otherwise.
        /// </summary>
        public string TrackingSelectedIcon
        {
            get
            {
                if(_isTrackingSelect)
                {
                    return IconFont.ChevronUp.ToString();
                }
                else
                {
                    return IconFont.ChevronDown.ToString();
                }
            }
        }

        public Color TrackingSelectedColor
        {
            get
            {
                return Color.FromHex(AppSettings.PrimaryColorActive);
            }
        }

        bool _isTrackingSelect = false;
        /// <summary>
        /// Flag and visibility get the same value, so the section is visible exactly when selected;
        /// starting from false, the first tap gives true, visible and ChevronUp. The icon is
        /// computed from the flag and has no setter, so its change is raised here.
        /// </summary>
        public void OnTrackingListToggle(object obj)
        {
            IsTrackingListVisible = _isTrackingSelect = !_isTrackingSelect;
            RaisePropertyChanged(nameof(TrackingSelectedIcon));
        }

        public string TrackingOrganizationSelectedIcon
        {
            get
            {
                if (_isOrganizationSelect)
                {
                    return IconFont.ChevronUp.ToString();
                }
                else
                {
                    return IconFont.ChevronDown.ToString();
                }
            }
        }

        public Color TrackingOrganizationSelectedColor
        {
            get
            {
                return Color.FromHex(AppSettings.PrimaryColorActive);
            }
        }
        bool _isOrganizationSelect = false;
        public void OnOrganizationListToggle(object obj)
        {
            // Same pattern as the tracking toggle: OnOrganizationList does nothing until this flag
            // is true.
            IsOrganizationListVisible = _isOrganizationSelect = !_isOrganizationSelect;
            RaisePropertyChanged(nameof(TrackingOrganizationSelectedIcon));
        }

        public string TrackingRoomSelectedIcon
        {
            get
            {
                if (_isRoomSelect)
                {
                    return IconFont.ChevronUp.ToString();
                }
                else
                {
                    return IconFont.ChevronDown.ToString();
                }
            }
        }

        public Color TrackingRoomSelectedColor
        {
            get
            {
                return Color.FromHex(AppSettings.PrimaryColorActive);
            }
        }

        bool _isRoomSelect = false;
        public void OnRoomListToggle(object obj)
        {
            // Same pattern again; OnRoomList also needs this flag set.
            IsRoomListVisible = _isRoomSelect = !_isRoomSelect;
            RaisePropertyChanged(nameof(TrackingRoomSelectedIcon));
        }

        bool _organizationPickerVisible;
        public bool OrganizationPickerVisible
        {
            get { return _organizationPickerVisible; }
            set
            {
                _organizationPickerVisible = value;
                RaisePropertyChanged();
            }
        }

        bool _isTrackingListVisible;
        public bool IsTrackingListVisible
        {
            get { return _isTrackingListVisible; }
            set
            {
                _isTrackingListVisible = value;
                RaisePropertyChanged();
            }
        }
        bool _isOrganizationListVisible;
        public bool IsOrganizationListVisible
        {
            get { return _isOrganizationListVisible; }
            set
            {
                _isOrganizationListVisible = value;
                RaisePropertyChanged();
            }
        }

        bool _isRoomListVisible;
        public bool IsRoomListVisible
        {
            get { return _isRoomListVisible; }
            set
            {
                _isRoomListVisible = value;
                RaisePropertyChanged();
            }
        }

        bool _roomPickerVisible;
        public bool RoomPickerVisible
        {
            get { return _roomPickerVisible; }
            set
            {
                _roomPickerVisible = value;
                RaisePropertyChanged();
            }
        }




        public Command StartCountingCommand { get; }
        public Command PushTrackingListPageCommand { get; }
        public Command TrackingToggleCommand { get; }
        public Command TrackingOrgnizationToggleCommand { get; }
        public Command TrackingRoomToggleCommand { get; }
        public Command PushOrganizationListPageCommand { get; }
        public Command PushRoomListPageCommand { get; }

        public Asset _asset = null;

        /// <summary>
        /// async void command handler: with an empty tracking number it only shows an alert and
        /// returns before IsLoading is touched.
        /// </summary>
        async void StartCounting(object obj)
        {
            if (string.IsNullOrEmpty(_filter.Tracking.TrackingNo))
            {
                await App.Instance.MainPage.DisplayAlert(AppResources.Fail, AppResources.FailTrackingAssetSelect, "OK");
                return;
            }

            // Show loading
            IsLoading = true;

            // The short delay after setting IsLoading lets the loading indicator update before the
            // network calls start.
            await Task.Delay(50);

            await StartAsset();

            // Hide loading
            IsLoading = false;
        }

        /// <summary>
        /// Three API steps in a chain (asset, start tracking, submit detail); the first one that
        /// fails shows its ErrorMessage and ends the method, so later steps run only on success.
        /// </summary>
        async Task StartAsset()
        {
            var resultAset = await APIService.AssetBL.GetItem(_filter.Tracking.TrackingNo);
            if(resultAset.IsSuccess)
            {
                _asset = resultAset.Data;

                // Both branches set tcsId to the tracking's RefId. In report mode the report
                // page's own completion source is never awaited here, so the id is set as soon as
                // PushAsync returns.
                TaskCompletionSource<int> tcsId = new TaskCompletionSource<int>();

                if (_reportMode)
                {
                    TaskCompletionSource<int?> completion = new TaskCompletionSource<int?>();

                    var page = new AssetMovementReportPage(completion);

                    // The report page gets the current room and organization codes and the loaded
                    // asset before it is pushed.
                    page.ViewModel.PercentRoomValue = _filter.MinozoRoom?.RoomCode;
                    page.ViewModel.PercentOrganizationValue = _filter.Organization.OrgCode;
                    page.ViewModel.ResultAsset = _asset;

                    await Navigation.PushAsync(page);

                    tcsId.SetResult(_filter.Tracking.RefId);
                }
                else
                {
                    tcsId.SetResult(_filter.Tracking.RefId);
                }

                // Get tracking is start => , exist
                // Insert audit counting info => detail
                // Gen filter model
                // Push to QR-Scan
                int trackingId = await tcsId.Task;

                // StartTracking answers with a TrackingDetailId, which Submitted then takes; the
                // submitted detail's own TrackingDetailId is what the counting page opens.
                var resultCounting = await APIService.TrackingBL.StartTracking(trackingId);
                if (resultCounting.IsSuccess)
                {

                    var countingId = resultCounting.Data.TrackingDetailId;

                    var resultAuditCounting = await APIService.TrackingDetailBL.Submitted(countingId);
                    if (resultAuditCounting.IsSuccess)
                    {

                        var auditCounting = resultAuditCounting.Data;

                        string organizationNo = _filter.Organization.OrgCode;
                        string roomNo = _filter.MinozoRoom?.RoomCode;
                        // The asset's temperature_type is handed to ProductCountingPage along with
                        // the detail id.
                        var type = _asset.temperature_type;


                        //Save Filter
                        var setting = new ScanTemperatureFilterModal()
                        {
                            Countings = _filter.Tracking.TrackingNo,
                            Organizations = organizationNo,
                            Rooms = roomNo,
                        };

                        App.Instance.FireEvent(nameof(EventKeys.CountingFilterSaved), new { });
                        // If the last setting cannot be read, a new UserSetting with Id 0 and the
                        // same key is built; otherwise the existing one gets its Value replaced.
                        // Either way Data carries the filter serialized as JSON.
                        var logSettingResult = await APIService.UserBL.GetLastSetting("laststcountfilter");

                        if (!logSettingResult.IsSuccess)
                        {
                            logSettingResult.Data = new UserSetting()
                            {
                                Id = 0,
                                Key = "laststcountfilter",
                                Value = JsonConvert.SerializeObject(setting)
                            };
                        }
                        else
                        {
                            logSettingResult.Data.Value = JsonConvert.SerializeObject(setting);
                        }
                        
                        // The setting is published rather than saved here; the sender is a fresh
                        // AssetMovementViewModel, so only subscribers registered for that sender
                        // type and the "laststcountfilter" message get it.
                        MessagingCenter.Send<AssetMovementViewModel, UserSetting>(new AssetMovementViewModel(), "laststcountfilter", logSettingResult.Data);
                        

                        // IsReport carries _reportMode on to the counting page.
                        var push = new ProductCountingPage(auditCounting.TrackingDetailId, type) { IsReport = _reportMode };
                        OnPushPage?.Invoke(this, push);
                    }
                    else
                    {
                        await App.Instance.MainPage.DisplayAlert(AppResources.Fail, resultAuditCounting.ErrorMessage, "OK");
                    }
                }
                else
                {
                    await App.Instance.MainPage.DisplayAlert(AppResources.Fail, resultCounting.ErrorMessage, "OK");
                }
            }
            else
            {
                await App.Instance.MainPage.DisplayAlert(AppResources.Fail, resultAset.ErrorMessage, "OK");
            }
        }

        /// <summary>
        /// Does nothing unless the tracking section has been toggled open.
        /// </summary>
        async void OnTrackingList(object obj)
        {
            if (!_isTrackingSelect) return;

            // Show loading
            IsLoading = true;

            await Task.Delay(50);

            await ShowTrackingListPage();

            // Hide loading
            IsLoading = false;
        }

        /// <summary>
        /// The await resumes only when AssetTrackingListPage sets the result; until then
        /// OnTrackingList keeps IsLoading true. Whatever is set, including null, replaces
        /// _filter.Tracking.
        /// </summary>
        async Task ShowTrackingListPage()
        {
            TaskCompletionSource<TrackingModel> tcs = new TaskCompletionSource<TrackingModel>();
            var page = new AssetTrackingListPage(tcs) { IsReport = _reportMode };
            await Navigation.PushAsync(page);
            _filter.Tracking = await tcs.Task;
            RaisePropertyChanged(nameof(AssetCountingValue));
        }


        async void OnOrganizationList(object obj)
        {
            if (!_isOrganizationSelect) return;

            // Show loading
            IsLoading = true;

            await Task.Delay(50);

            await ShowOrganizationPickerPage();

            // Hide loading
            IsLoading = false;
        }

        /// <summary>
        /// Picking an organization clears the room, since rooms are listed per organization
        /// (RoomListPage takes OrgId) and the old room may not belong to the new one.
        /// </summary>
        async Task ShowOrganizationPickerPage()
        {

            TaskCompletionSource<CloudTAAPIv4.Model.Organization> tcs = new TaskCompletionSource<CloudTAAPIv4.Model.Organization>();
            var page = new OrganizationListPage(tcs) { IsReport = _reportMode };
            await Navigation.PushAsync(page);
            _filter.Organization = await tcs.Task;
            RaisePropertyChanged(nameof(OrganizationValue));

            // Update Room
            _filter.MinozoRoom = null;
            RaisePropertyChanged(nameof(RoomValue));
        }

        async void OnRoomList(object obj)
        {
            // A room can be picked only after an organization exists in the filter and the room
            // section is open.
            if (_filter.Organization == null || !_isRoomSelect) return;

            // Show loading
            IsLoading = true;

            await Task.Delay(50);

            await ShowRoomPickerPage();

            // Hide loading
            IsLoading = false;
        }

        async Task ShowRoomPickerPage()
        {
            TaskCompletionSource<CloudTAAPIv4.Model.MinozoRoom> tcs = new TaskCompletionSource<CloudTAAPIv4.Model.MinozoRoom>();
            // The room list is limited to the chosen organization's OrgId.
            var page = new RoomListPage(tcs, _filter.Organization.OrgId) { IsReport = _reportMode };
            await Navigation.PushAsync(page);
            _filter.MinozoRoom = await tcs.Task;
            RaisePropertyChanged(nameof(RoomValue));
        }


        #region IconImage

        public String AddIcon
        {
            get { return IconFont.Plus.ToString(); }
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name when a setter calls this with no argument; computed
        /// properties are raised by passing nameof explicitly.
        /// </summary>
        void RaisePropertyChanged([CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
