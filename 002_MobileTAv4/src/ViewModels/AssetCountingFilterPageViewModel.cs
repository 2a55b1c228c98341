/*
 * Drives a three-step filter (counting record, organization, room) that must be completed before
 * the counting page opens. The constructor fixes the mode and starts loading the counting records
 * and organizations. Each picker has a command that opens a list page; that page's selection event
 * writes back into a SelectedPicker property, and the setter updates the display text, text
 * colour, icon and icon colour. Choosing an organization starts a room load for it, and clearing
 * it empties the rooms and the room choice. StartCountingCommand checks the choices in order and
 * raises OnPushPage, which the hosting view turns into navigation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels {
    public class AssetCountingFilterPageViewModel : BaseViewModel {
        /// <summary>
        /// Placeholder text and grey colour shown until a counting record is chosen; the
        /// SelectedPickerAssetCountingValue setter restores both when the choice is cleared.
        /// </summary>
        private string _assetCountingValue = AppResource.PleaseSelect;
        private Color _countingTextColor = Color.Gray;
        /// <summary>
        /// Starts as a single space and is written only by the non-null branch of
        /// SelectedPickerAssetCountingValue.
        /// </summary>
        private string _statusValue = " "; //สถานะ

        // ข้อมูล รหัส
        private List<ERPTracking> _trackingLists;
        /// <summary>
        /// Backing field for the chosen counting record; null means nothing is chosen, and
        /// StartCountingCommand refuses to continue while it is null.
        /// </summary>
        private ERPTracking selectedPickerAssetCountingValue;

        //ข้อมูล สำนัก
        private string _trackingSelectedIcon = "fas-chevron-down";
        private Color _trackingSelectedColor = Color.Gray;
        private string _organizationValue = AppResource.PleaseSelect;
        private Color _organizationTextColor = Color.Gray;
        private List<ERPOrganization> _Organizations;
        /// <summary>
        /// Chosen organization; its Id is what LoadRoomAsync fetches rooms for and what a chosen
        /// room's OrganizationId must match.
        /// </summary>
        private ERPOrganization selectedPickerOrganizationValue;

        //ข้อมูล ห้อง
        private string _trackingOrganizationSelectedIcon = "fas-chevron-down";
        private Color _trackingOrganizationSelectedColor = Color.Gray;
        private string _roomValue = AppResource.PleaseSelect;
        private Color _roomTextColor = Color.Gray;
        private List<ERPRoom> _rooms;
        /// <summary>
        /// Chosen room; not required in report mode, so it can still be null when the counting page
        /// is opened there.
        /// </summary>
        private ERPRoom selectedPickerRoomValue;
        private string _trackingRoomSelectedIcon = "fas-chevron-down";
        private Color _trackingRoomSelectedColor = Color.Gray;

        private bool _isLoading;
        /// <summary>
        /// True only while LoadRoomAsync is waiting on the room request.
        /// </summary>
        private bool _disableSelectRoomAndOrg;
        private bool _roomPickerVisible;
        private string _buttonText;
        private string _pageTitle;
        /// <summary>
        /// Set once in the constructor; decides the button text, page title, room picker visibility
        /// and whether a room is required.
        /// </summary>
        private bool _reportMode;

        /// <summary>
        /// LoadData is async void and not awaited, so the constructor returns while both requests
        /// are still pending and the lists stay null until they finish.
        /// </summary>
        public AssetCountingFilterPageViewModel(bool reportMode = false) {
            _reportMode = reportMode;
            ButtonText = _reportMode ? "ดูรายงาน" : "เริ่มนับ";
            RoomPickerVisible = !reportMode;
            PageTitle = reportMode ? AppResource.AssetCountingReport : AppResource.AssetCounting;

            LoadData();
        }

        /// <summary>
        /// Being expression-bodied, this builds a new Command on every read. The checks run in
        /// order (counting record, organization, then room only outside report mode), and the first
        /// missing choice shows its alert without awaiting it and stops.
        /// </summary>
        public ICommand StartCountingCommand => new Command(() => {
            if (selectedPickerAssetCountingValue == null) {
                Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, "กรุณาเลือกเลขที่ตรวจนับ", AppResource.Close);
                return;
            }

            if (selectedPickerOrganizationValue == null) {
                Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, "กรุณาเลือกสำนัก", AppResource.Close);
                return;
            }

            if (!_reportMode && (selectedPickerRoomValue == null)) {
                Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, "กรุณาเลือกห้อง", AppResource.Close);
                return;
            }

            // Nothing is navigated here; the page only appears if a subscriber to OnPushPage
            // pushes it, and in report mode the room argument may be null.
            OnPushPage?.Invoke(this, new AssetCountingPage(selectedPickerAssetCountingValue, selectedPickerOrganizationValue, selectedPickerRoomValue, _reportMode));
        });

        // List of Page to Appear
        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// The two requests run one after the other, organizations first. IsLoading is cleared
        /// before the results are checked. A Result of 0 stores Data; any other Result shows the
        /// response Message; a null response leaves that list unchanged with no alert.
        /// </summary>
        async void LoadData() {
            IsLoading = true;

            var responseAssetTrackOrganization = await ErpApiServices.GetAssetTrackOrganizationAsync();
            var responseAssetTrackingList = await ErpApiServices.GetAssetTrackingListAsync();
            IsLoading = false;

            if ((responseAssetTrackOrganization != null) && (responseAssetTrackOrganization.Result == 0)) {
                Organizations = responseAssetTrackOrganization.Data;
            } else if (responseAssetTrackOrganization != null) {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, responseAssetTrackOrganization.Message, AppResource.Close);
            }

            if ((responseAssetTrackingList != null) && (responseAssetTrackingList.Result == 0)) {
                TrackingLists = responseAssetTrackingList.Data;
            } else if (responseAssetTrackingList != null) {
                // Awaited after the organization alert, so when both calls fail the two messages
                // appear one after the other.
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, responseAssetTrackingList.Message, AppResource.Close);
            }
        }

        #region รหัสนับครุภัณฑ์

        /// <summary>
        /// Does nothing while the list is null or empty, for example before LoadData has finished.
        /// </summary>
        public ICommand PushTrackingListPageCommand => new Command(() => {
            if ((_trackingLists != null) && (_trackingLists.Count > 0)) {
                PushTrackingListPage();
            }
        });

        /// <summary>
        /// One tap target with two jobs: with a record chosen it clears it (resetting text, icon
        /// and colours through the setter), otherwise it opens the list.
        /// </summary>
        public ICommand TrackingToggleCommand => new Command(() => {
            if (SelectedPickerAssetCountingValue != null) {
                SelectedPickerAssetCountingValue = null;
            } else {
                PushTrackingListPage();
            }
        });

        /// <summary>
        /// Each call builds a fresh list page and subscribes to its selection event, so the page's
        /// choice flows back through TrackingListPage_TrackingSelected into the setter.
        /// </summary>
        void PushTrackingListPage() {
            if ((_trackingLists != null) && (_trackingLists.Count > 0)) {
                var trackingListPage = new AssetTrackingListPage(_trackingLists);
                trackingListPage.TrackingSelected += TrackingListPage_TrackingSelected;
                OnPushPage?.Invoke(this, trackingListPage);
            }
        }

        void TrackingListPage_TrackingSelected(object sender, ERPTracking e) {
            SelectedPickerAssetCountingValue = e;
        }

        public List<ERPTracking> TrackingLists {
            get => _trackingLists;
            set {
                _trackingLists = value;
                OnPropertyChanged("TrackingLists");
            }
        }

        public ERPTracking SelectedPickerAssetCountingValue {
            get => selectedPickerAssetCountingValue;
            set {
                // Assigning the same record again is ignored, so no change notifications or
                // display updates fire.
                if (selectedPickerAssetCountingValue != value) {
                    selectedPickerAssetCountingValue = value;
                    OnPropertyChanged("SelectedPickerAssetCountingValue");
                    if (selectedPickerAssetCountingValue == null) {
                        AssetCountingValue = AppResource.PleaseSelect;
                        TrackingSelectedIcon = "fas-chevron-down";
                        CountingTextColor = Color.Gray;
                        TrackingSelectedColor = Color.Gray;
                    } else {
                        AssetCountingValue = value.Code;
                        CountingTextColor = Color.Black;
                        // Status "N" maps to new and "W" to working; any other value, including
                        // null, shows closed.
                        if (value.Status == "N") {
                            StatusValue = AppResource.StatusNew;
                        } else if (value.Status == "W") {
                            StatusValue = AppResource.StatusWorking;
                        } else {
                            StatusValue = AppResource.StatusClosed;
                        }

                        // After this a toggle tap clears the record instead of opening the list.
                        TrackingSelectedIcon = "fas-times";
                        TrackingSelectedColor = Color.Red;
                    }
                }
            }
        }

        public string AssetCountingValue {
            get => _assetCountingValue;
            set {
                _assetCountingValue = value;
                OnPropertyChanged("AssetCountingValue");
            }
        }

        ///<summary>
        /// ใช้สำหรับการเปลี่ยนสีตัวอักษรของ AssetCountingValue ค่่าดีฟอลนี่ะ จะเป็น Gray เทาๆ แต่ถ้าเลือกรหัสนับครุภัณฑ์แล้วก้สีดำ
        ///</summary>
        public Color CountingTextColor {
            get => _countingTextColor;
            set {
                _countingTextColor = value;
                OnPropertyChanged("CountingTextColor");
            }
        }

        public string StatusValue {
            get => _statusValue;
            set {
                _statusValue = value;
                OnPropertyChanged("StatusValue");
            }
        }

        public string TrackingSelectedIcon {
            get => _trackingSelectedIcon;
            set {
                _trackingSelectedIcon = value;
                OnPropertyChanged("TrackingSelectedIcon");
            }
        }

        public Color TrackingSelectedColor {
            get => _trackingSelectedColor;
            set {
                _trackingSelectedColor = value;
                OnPropertyChanged("TrackingSelectedColor");
            }
        }
        #endregion

        #region สำนัก

        /// <summary>
        /// Guards on the same null or empty check as PushTrackingOrganizationListPage, so an empty
        /// organization list opens nothing.
        /// </summary>
        public ICommand PushOrganizationListPageCommand => new Command(() => {
            if ((_Organizations != null) && (_Organizations.Count > 0)) {
                PushTrackingOrganizationListPage();
            }
        });

        /// <summary>
        /// Clears the organization when one is chosen, which through the setter also empties the
        /// rooms and the room choice; otherwise it opens the organization list.
        /// </summary>
        public ICommand TrackingOrgnizationToggleCommand => new Command(() => {
            if (SelectedPickerOrganizationValue != null) {
                SelectedPickerOrganizationValue = null;
            } else {
                PushTrackingOrganizationListPage();
            }
        });

        /// <summary>
        /// A new list page is built and subscribed on every call; the chosen organization comes
        /// back through TrackingListPage_OrganizationSelected.
        /// </summary>
        void PushTrackingOrganizationListPage() {
            if ((_Organizations != null) && (_Organizations.Count > 0)) {
                var trackingListPage = new AssetTrackingOrganizationListPage(_Organizations);
                trackingListPage.OrganizationSelected += TrackingListPage_OrganizationSelected;
                OnPushPage?.Invoke(this, trackingListPage);
            }
        }

        void TrackingListPage_OrganizationSelected(object sender, ERPOrganization e) {
            SelectedPickerOrganizationValue = e;
        }

        public List<ERPOrganization> Organizations {
            get => _Organizations;
            set {
                _Organizations = value;
                OnPropertyChanged("Organizations");
            }
        }

        public ERPOrganization SelectedPickerOrganizationValue {
            get => selectedPickerOrganizationValue;
            // No equality check here, so choosing the same organization again still starts another
            // room load.
            set {
                selectedPickerOrganizationValue = value;
                OnPropertyChanged("SelectedPickerOrganizationValue");
                if (selectedPickerOrganizationValue == null) {
                    OrganizationValue = AppResource.PleaseSelect;
                    // Rooms is emptied before the room choice is cleared, so the room picker's
                    // push command has nothing to open until another organization is chosen.
                    Rooms = new List<ERPRoom>();
                    // The mismatch check in the room setter is skipped for null, so this takes the
                    // ordinary clear path.
                    SelectedPickerRoomValue = null;
                    TrackingOrganizationSelectedIcon = "fas-chevron-down";
                    TrackingOrganizationSelectedColor = Color.Gray;
                    OrganizationTextColor = Color.Gray;
                } else {
                    OrganizationValue = value.OrganizationNameWithAbbv;
                    OrganizationTextColor = Color.Black;
                    // Fire-and-forget: the icon and colour below are set while the room request is
                    // still running, and LoadRoomAsync itself clears the previous room choice
                    // first.
                    LoadRoomAsync(value.Id); //เมื่อเลืดอกidของสำนัก ให้โหลดห้อง
                    TrackingOrganizationSelectedIcon = "fas-times";
                    TrackingOrganizationSelectedColor = Color.Red;
                }
            }
        }

        public string OrganizationValue {
            get => _organizationValue;
            set {
                _organizationValue = value;
                OnPropertyChanged("OrganizationValue");
            }
        }

        ///<summary>
        /// ใช้สำหรับการเปลี่ยนสีตัวอักษรของ OrganizationValue ค่่าดีฟอลนี่ะ จะเป็น Gray เทาๆ แต่ถ้าเลือกสำนักแล้วก้สีดำ
        ///</summary>
        public Color OrganizationTextColor {
            get => _organizationTextColor;
            set {
                _organizationTextColor = value;
                OnPropertyChanged("OrganizationTextColor");
            }
        }

        public string TrackingOrganizationSelectedIcon {
            get => _trackingOrganizationSelectedIcon;
            set {
                _trackingOrganizationSelectedIcon = value;
                OnPropertyChanged("TrackingOrganizationSelectedIcon");
            }
        }

        public Color TrackingOrganizationSelectedColor {
            get => _trackingOrganizationSelectedColor;
            set {
                _trackingOrganizationSelectedColor = value;
                OnPropertyChanged("TrackingOrganizationSelectedColor");
            }
        }
        #endregion

        #region ห้อง

        /// <summary>
        /// Opens nothing while Rooms is null or empty, which is the case before any organization is
        /// chosen or after one is cleared.
        /// </summary>
        public ICommand PushRoomListPageCommand => new Command(() => {
            if ((_rooms != null) && (_rooms.Count > 0)) {
                PushTrackingRoomListPage();
            }
        });

        /// <summary>
        /// Clears the room when one is chosen, otherwise opens the room list for the current
        /// organization.
        /// </summary>
        public ICommand TrackingRoomToggleCommand => new Command(() => {
            if (SelectedPickerRoomValue != null) {
                SelectedPickerRoomValue = null;
            } else {
                PushTrackingRoomListPage();
            }
        });

        /// <summary>
        /// Builds a new room list page from the current Rooms each time and routes its selection
        /// back through TrackingListPage_RoomSelected.
        /// </summary>
        void PushTrackingRoomListPage() {
            if ((_rooms != null) && (_rooms.Count > 0)) {
                var trackingListPage = new AssetTrackingRoomListPage(_rooms);
                trackingListPage.RoomSelected += TrackingListPage_RoomSelected;
                OnPushPage?.Invoke(this, trackingListPage);
            }
        }

        void TrackingListPage_RoomSelected(object sender, ERPRoom e) {
            SelectedPickerRoomValue = e;
        }

        public List<ERPRoom> Rooms {
            get => _rooms;
            set {
                _rooms = value;
                OnPropertyChanged("Rooms");
            }
        }

        public ERPRoom SelectedPickerRoomValue {
            get => selectedPickerRoomValue;
            set {
                //check ID สำนัก กับ roomValues ของ orgnId ตรงกันหรือไม่ ถ้าไม่เคลียค่า
                if ((selectedPickerOrganizationValue != null) && (value != null)) {
                    if (value.OrganizationId != selectedPickerOrganizationValue.Id) {
                        selectedPickerRoomValue = null;
                        // The rejection path notifies and resets the display even when the room
                        // was already null, and returns before the equality check below.
                        OnPropertyChanged("SelectedPickerRoomValue");
                        RoomValue = AppResource.PleaseSelect;
                        RoomTextColor = Color.Gray;
                        TrackingRoomSelectedIcon = "fas-chevron-down";
                        TrackingRoomSelectedColor = Color.Gray;
                        return;
                    }
                }

                // Setting the room that is already chosen does nothing.
                if (selectedPickerRoomValue != value) {
                    selectedPickerRoomValue = value;
                    OnPropertyChanged("SelectedPickerRoomValue");
                    if (selectedPickerRoomValue == null) {
                        RoomValue = AppResource.PleaseSelect;
                        RoomTextColor = Color.Gray;
                        TrackingRoomSelectedIcon = "fas-chevron-down";
                        TrackingRoomSelectedColor = Color.Gray;
                    } else {
                        // ShowRoomDisplay becomes the picker text and the red "fas-times" icon
                        // switches the toggle to clearing.
                        RoomValue = value.ShowRoomDisplay;
                        RoomTextColor = Color.Black;
                        TrackingRoomSelectedIcon = "fas-times";
                        TrackingRoomSelectedColor = Color.Red;
                    }
                }
            }
        }

        public string RoomValue {
            get => _roomValue;
            set {
                _roomValue = value;
                OnPropertyChanged("RoomValue");
            }
        }

        ///<summary>
        /// ใช้สำหรับการเปลี่ยนสีตัวอักษรของ RoomValue ค่่าดีฟอลนี่ะ จะเป็น Gray เทาๆ แต่ถ้าเลือกห้องแล้วก้สีดำ
        ///</summary>
        public Color RoomTextColor {
            get => _roomTextColor;
            set {
                _roomTextColor = value;
                OnPropertyChanged("RoomTextColor");
            }
        }

        public string TrackingRoomSelectedIcon {
            get => _trackingRoomSelectedIcon;
            set {
                _trackingRoomSelectedIcon = value;
                OnPropertyChanged("TrackingRoomSelectedIcon");
            }
        }

        public Color TrackingRoomSelectedColor {
            get => _trackingRoomSelectedColor;
            set {
                _trackingRoomSelectedColor = value;
                OnPropertyChanged("TrackingRoomSelectedColor");
            }
        }
        #endregion ห้อง

        public bool IsLoading {
            get { return _isLoading; }
            set {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// Bound so the organization and room pickers are disabled while LoadRoomAsync is waiting
        /// for rooms.
        /// </summary>
        public bool DisableSelectRoomAndOrg {
            get { return _disableSelectRoomAndOrg; }
            set {
                _disableSelectRoomAndOrg = value;
                OnPropertyChanged("DisableSelectRoomAndOrg");
            }
        }

        /// <summary>
        /// Called without await from the organization setter. The room choice is cleared before the
        /// request so a room from the previous organization never stays shown. On Result 0 Rooms
        /// takes the new Data; on any other Result the Message is shown and Rooms is left as it
        /// was; a null response changes nothing.
        /// </summary>
        public async void LoadRoomAsync(int orgId) {
            IsLoading = true;
            DisableSelectRoomAndOrg = true; // ปิดไม่ให้เลือก เมื่อกำลังโหลดข้อมูล
            SelectedPickerRoomValue = null; // เมื่อมีการ เลือกสำนักใหม่ ให้เคลียค่า roomvalue ใหม่ด้วย
            var responseRooms = await ErpApiServices.GetRoomAsync(orgId);
            IsLoading = false;
            DisableSelectRoomAndOrg = false; // เปิดให้เลือกได้
            if ((responseRooms != null) && (responseRooms.Result == 0)) {
                Rooms = responseRooms.Data;
            } else if (responseRooms != null) {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, responseRooms.Message, AppResource.Close);
            }
        }

        /// <summary>
        /// False in report mode, where the room is not required by StartCountingCommand.
        /// </summary>
        public bool RoomPickerVisible {
            get { return _roomPickerVisible; }
            set {
                _roomPickerVisible = value;
                OnPropertyChanged("RoomPickerVisible");
            }
        }

        /// <summary>
        /// Set once by the constructor from the report mode flag.
        /// </summary>
        public string ButtonText {
            get { return _buttonText; }
            set {
                _buttonText = value;
                OnPropertyChanged("ButtonText");
            }
        }

        public string PageTitle {
            get { return _pageTitle; }
            set {
                _pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }
    }
}
