/*
 * Backs an asset search form in which each filter has a picker selection, a display string and a
 * text color: a null selection shows AppResource.All in gray and a chosen value shows its name in
 * black. The constructor starts three loaders without awaiting them, and they fill the type,
 * organization, status, class and room lists from ErpApiServices. Picking a type narrows the
 * cached class list, while picking an organization fetches that organization's rooms from the
 * server. Date pickers write dd/MM/yyyy text that the search command parses back to check that
 * each start comes before its end. Cost text is reformatted on focus and blur, and a QR scan page
 * can fill the asset code through the OnPushPage event.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    class AssetSearchPageViewModel : BaseViewModel
    {
        #region Private Data
        /// <summary>
        /// Full class list from the last successful GetClassesAsync call. FilterClass derives
        /// AssetClasses from it, so changing the type never fetches classes again.
        /// </summary>
        List<ERPClass> ClassList = new List<ERPClass>();
        #endregion
        /// <summary>
        /// Raised with a page for the view to push. QRScanCommand is the only code here that raises
        /// it, and nothing is shown when no handler is attached.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        #region Public Data

        #region Search Fields

        /// <summary>
        /// Shared by all three loaders, and each one sets it true before its awaits and false after
        /// them, on its own.
        /// </summary>
        bool _isLoading;
        public bool IsLoading { get { return _isLoading; } set { _isLoading = value; OnPropertyChanged("IsLoading"); } }
        string _assetCode;
        public string AssetCode { get { return _assetCode; } set { _assetCode = value; OnPropertyChanged("AssetCode"); } }
        string _assetNumberGFMIS;
        public string AssetNumberGFMIS { get { return _assetNumberGFMIS; } set { _assetNumberGFMIS = value; OnPropertyChanged("AssetNumberGFMIS"); } }

        List<ERPType> _assetTypes;
        public List<ERPType> AssetTypes { get { return _assetTypes; } set { _assetTypes = value; OnPropertyChanged("AssetTypes"); } }

        /// <summary>
        /// Starts as the placeholder in gray, so the field reads as unfiltered before any
        /// selection.
        /// </summary>
        string _assetTypeValue = AppResource.All;
        public string AssetTypeValue { get { return _assetTypeValue; } set { _assetTypeValue = value; OnPropertyChanged("AssetTypeValue"); } }
        Color _assetTypeTextColor = Color.Gray;
        public Color AssetTypeTextColor { get { return _assetTypeTextColor; } set { _assetTypeTextColor = value; OnPropertyChanged("AssetTypeTextColor"); } }

        ERPType _selectedPickerAssetTypeValue;
        public ERPType SelectedPickerAssetTypeValue
        {
            get { return _selectedPickerAssetTypeValue; }
            // A null type returns the filter to unfiltered and also empties the class picker and
            // clears the class selection, so no class from the previous type stays chosen. A real
            // type shows its name and reruns FilterClass against the cached ClassList.
            set
            {
                _selectedPickerAssetTypeValue = value;
                OnPropertyChanged("SelectedPickerAssetTypeValue");

                if (_selectedPickerAssetTypeValue == null)
                {
                    AssetTypeValue = AppResource.All;
                    // This is an empty list, not the full ClassList. FilterClass would show every
                    // class for a null type, but here the class picker is left empty.
                    AssetClasses = new List<ERPClass>();
                    AssetTypeTextColor = Color.Gray;
                    // Goes through the class setter, so the class display text and color are reset
                    // as well.
                    SelectedPickerAssetClassValue = null;
                }
                else
                {
                    AssetTypeValue = value.Name;
                    AssetTypeTextColor = Color.Black;
                    FilterClass();
                }
            }
        }

        List<ERPClass> _assetClasses;
        public List<ERPClass> AssetClasses { get { return _assetClasses; } set { _assetClasses = value; OnPropertyChanged("AssetClasses"); } }

        string _assetClassValue = AppResource.All;
        public string AssetClassValue { get { return _assetClassValue; } set { _assetClassValue = value; OnPropertyChanged("AssetClassValue"); } }
        Color _assetClassTextColor = Color.Gray;
        public Color AssetClassTextColor { get { return _assetClassTextColor; } set { _assetClassTextColor = value; OnPropertyChanged("AssetClassTextColor"); } }

        ERPClass _selectedPickerAssetClassValue;
        public ERPClass SelectedPickerAssetClassValue
        {
            get { return _selectedPickerAssetClassValue; }
            set
            {
                // Only updates the class display text and color; the type selection is not
                // touched.
                _selectedPickerAssetClassValue = value;
                OnPropertyChanged("SelectedPickerAssetClassValue");
                if (_selectedPickerAssetClassValue == null)
                {
                    AssetClassValue = AppResource.All;
                    AssetClassTextColor = Color.Gray;
                }
                else
                {
                    AssetClassValue = value.Name;
                    AssetClassTextColor = Color.Black;
                }
            }
        }

        List<ERPOrganization> _Organizations;
        public List<ERPOrganization> Organizations { get { return _Organizations; } set { _Organizations = value; OnPropertyChanged("Organizations"); } }

        string _organizationValue = AppResource.All;
        public string OrganizationValue { get { return _organizationValue; } set { _organizationValue = value; OnPropertyChanged("OrganizationValue"); } }
        Color _organizationTextColor = Color.Gray;
        public Color OrganizationTextColor { get { return _organizationTextColor; } set { _organizationTextColor = value; OnPropertyChanged("OrganizationTextColor"); } }

        ERPOrganization _selectedPickerOrganizationValue;
        public ERPOrganization SelectedPickerOrganizationValue
        {
            get { return _selectedPickerOrganizationValue; }
            set
            {
                // A null organization clears the room list and the room selection. A chosen
                // organization shows its OrganizationNameWithAbbv and calls LoadRoomAsync with its
                // Id.
                _selectedPickerOrganizationValue = value;
                OnPropertyChanged("SelectedPickerOrganizationValue");
                if (_selectedPickerOrganizationValue == null)
                {
                    OrganizationValue = AppResource.All;
                    Rooms = new List<ERPRoom>();
                    SelectedPickerRoomValue = null;
                    OrganizationTextColor = Color.Gray;
                }
                else
                {
                    OrganizationValue = value.OrganizationNameWithAbbv;
                    OrganizationTextColor = Color.Black;
                    // Not awaited: the setter returns before the rooms arrive, Rooms is replaced
                    // when the call completes, and the current room selection is not changed here.
                    LoadRoomAsync(value.Id);
                }
            }
        }

        List<ERPRoom> _rooms;
        public List<ERPRoom> Rooms { get { return _rooms; } set { _rooms = value; OnPropertyChanged("Rooms"); } }

        string _roomValue = AppResource.All;
        public string RoomValue { get { return _roomValue; } set { _roomValue = value; OnPropertyChanged("RoomValue"); } }
        Color _roomTextColor = Color.Gray;
        public Color RoomTextColor { get { return _roomTextColor; } set { _roomTextColor = value; OnPropertyChanged("RoomTextColor"); } }

        ERPRoom _selectedPickerRoomValue;
        public ERPRoom SelectedPickerRoomValue
        {
            get { return _selectedPickerRoomValue; }
            set
            {
                // Compares references. Assigning the same instance, or null when the value is
                // already null (as ClearCommand does right after clearing the organization), skips
                // both the notification and the display update.
                if ((object)_selectedPickerRoomValue != (object)value)
                {
                    _selectedPickerRoomValue = value;
                    OnPropertyChanged("SelectedPickerRoomValue");
                    if (_selectedPickerRoomValue == null)
                    {
                        RoomValue = AppResource.All;
                        RoomTextColor = Color.Gray;
                    }
                    else
                    {
                        RoomValue = value.ShowRoomDisplay;
                        RoomTextColor = Color.Black;
                    }
                }
            }
        }

        string _approveStartDate;
        public string ApproveStartDate { get { return _approveStartDate; } set { _approveStartDate = value; OnPropertyChanged("ApproveStartDate"); } }
        Color _approveStartDateTextColor = Color.Gray;
        public Color ApproveStartDateTextColor { get { return _approveStartDateTextColor; } set { _approveStartDateTextColor = value; OnPropertyChanged("ApproveStartDateTextColor"); } }

        DateTime _selectedPickerApproveStartDateValue;
        public DateTime SelectedPickerApproveStartDateValue
        {
            get { return _selectedPickerApproveStartDateValue; }
            set
            {
                // Every assignment, including DateTime.Now from the constructor or ClearCommand,
                // overwrites ApproveStartDate with dd/MM/yyyy text and turns it black. Callers
                // that want the placeholder must set the text and color after this.
                _selectedPickerApproveStartDateValue = value;
                OnPropertyChanged("SelectedPickerApproveStartDateValue");
                ApproveStartDate = value.ToString("dd/MM/yyyy");
                ApproveStartDateTextColor = Color.Black;
            }
        }

        string _approveEndDate;
        public string ApproveEndDate { get { return _approveEndDate; } set { _approveEndDate = value; OnPropertyChanged("ApproveEndDate"); } }
        Color _approveEndDateTextColor = Color.Gray;
        public Color ApproveEndDateTextColor { get { return _approveEndDateTextColor; } set { _approveEndDateTextColor = value; OnPropertyChanged("ApproveEndDateTextColor"); } }

        DateTime _selectedPickerApproveEndDateValue;
        public DateTime SelectedPickerApproveEndDateValue
        {
            get { return _selectedPickerApproveEndDateValue; }
            set
            {
                // Same pattern as the start date: the picker value is always copied into
                // ApproveEndDate, which StartSearchCommand later parses.
                _selectedPickerApproveEndDateValue = value;
                OnPropertyChanged("SelectedPickerApproveEndDateValue");
                ApproveEndDate = value.ToString("dd/MM/yyyy");
                ApproveEndDateTextColor = Color.Black;
            }
        }

        string _assetSpecBrand;
        public string AssetSpecBrand { get { return _assetSpecBrand; } set { _assetSpecBrand = value; OnPropertyChanged("AssetSpecBrand"); } }

        List<ERPStatus> _assetStatuses;
        public List<ERPStatus> AssetStatuses { get { return _assetStatuses; } set { _assetStatuses = value; OnPropertyChanged("AssetStatuses"); } }
        string _assetStatusValue = AppResource.All;
        public string AssetStatusValue { get { return _assetStatusValue; } set { _assetStatusValue = value; OnPropertyChanged("AssetStatusValue"); } }
        Color _assetStatusTextColor = Color.Gray;
        public Color AssetStatusTextColor { get { return _assetStatusTextColor; } set { _assetStatusTextColor = value; OnPropertyChanged("AssetStatusTextColor"); } }
        ERPStatus _selectedPickerAssetStatusValue;
        public ERPStatus SelectedPickerAssetStatusValue
        {
            get { return _selectedPickerAssetStatusValue; }
            set
            {
                _selectedPickerAssetStatusValue = value;
                OnPropertyChanged("SelectedPickerAssetStatusValue");
                if (_selectedPickerAssetStatusValue == null)
                {
                    AssetStatusValue = AppResource.All;
                    AssetStatusTextColor = Color.Gray;
                }
                else
                {
                    AssetStatusValue = value.Name;
                    AssetStatusTextColor = Color.Black;
                }
            }
        }

        List<ERPStatus> StatusList = new List<ERPStatus>();
        int? _lifeTime;
        public int? LifeTime
        {
            get { return _lifeTime; }
            set
            {
                // The color follows whether a value is present. Null, as ClearCommand sets, is
                // gray, and any number, including 0, is black.
                _lifeTime = value;
                OnPropertyChanged("LifeTime");
                LifeTimeTextColor = !value.HasValue ? Color.Gray : Color.Black;
            }
        }
        Color _lifeTimeTextColor = Color.Gray;
        public Color LifeTimeTextColor { get { return _lifeTimeTextColor; } set { _lifeTimeTextColor = value; OnPropertyChanged("LifeTimeTextColor"); } }

        string _assetWarrantyStartDate;
        public string AssetWarrantyStartDate { get { return _assetWarrantyStartDate; } set { _assetWarrantyStartDate = value; OnPropertyChanged("AssetWarrantyStartDate"); } }
        Color _assetWarrantyStartDateTextColor = Color.Gray;
        public Color AssetWarrantyStartDateTextColor { get { return _assetWarrantyStartDateTextColor; } set { _assetWarrantyStartDateTextColor = value; OnPropertyChanged("AssetWarrantyStartDateTextColor"); } }

        DateTime _selectedPickerAssetWarrantyStartDateValue;
        public DateTime SelectedPickerAssetWarrantyStartDateValue
        {
            get { return _selectedPickerAssetWarrantyStartDateValue; }
            set
            {
                // Copies the warranty start picker value into its text in dd/MM/yyyy and marks it
                // black, as the approve date setters do.
                _selectedPickerAssetWarrantyStartDateValue = value;
                OnPropertyChanged("SelectedPickerAssetWarrantyStartDateValue");
                AssetWarrantyStartDate = value.ToString("dd/MM/yyyy");
                AssetWarrantyStartDateTextColor = Color.Black;
            }
        }

        string _assetWarrantyEndDate;
        public string AssetWarrantyEndDate { get { return _assetWarrantyEndDate; } set { _assetWarrantyEndDate = value; OnPropertyChanged("AssetWarrantyEndDate"); } }
        Color _assetWarrantyEndDateTextColor = Color.Gray;
        public Color AssetWarrantyEndDateTextColor { get { return _assetWarrantyEndDateTextColor; } set { _assetWarrantyEndDateTextColor = value; OnPropertyChanged("AssetWarrantyEndDateTextColor"); } }

        DateTime _selectedPickerAssetWarrantyEndDateValue;
        public DateTime SelectedPickerAssetWarrantyEndDateValue
        {
            get { return _selectedPickerAssetWarrantyEndDateValue; }
            set
            {
                // Same copy-to-text rule for the warranty end date.
                _selectedPickerAssetWarrantyEndDateValue = value;
                OnPropertyChanged("SelectedPickerAssetWarrantyEndDateValue");
                AssetWarrantyEndDate = value.ToString("dd/MM/yyyy");
                AssetWarrantyEndDateTextColor = Color.Black;
            }
        }

        Color _costTextColor = Color.Gray;
        public Color CostTextColor { get { return _costTextColor; } set { _costTextColor = value; OnPropertyChanged("CostTextColor"); } }
        /// <summary>
        /// Parses the raw cost text in the current culture. Anything that doesn't parse, including
        /// null or an empty string, counts as zero.
        /// </summary>
        private decimal Cost => decimal.TryParse(_costValue, out var result) ? result : decimal.Zero;
        string _costValue;
        public string CostValue
        {
            get
            {
                return _costValue;
            }
            set
            {
                // Returns early so the formatter and the notification don't run again when the
                // same text is assigned.
                if (_costValue == value) return;

                // Null skips Utility.NurmericToCurrencyFormat. Otherwise the formatter's output is
                // what gets stored, so both the color test and the backing field see the formatted
                // text.
                if (value != null) value = Utility.NurmericToCurrencyFormat(value, 2);
                // Gray only when the formatted text is exactly "0"; null and empty text both give
                // black.
                CostTextColor = (value == "0") ? Color.Gray : Color.Black;
                _costValue = value;
                OnPropertyChanged("CostValue");
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// ปุ่มค้นหาทรัพย์สิน
        /// </summary>
        public ICommand StartSearchCommand => new Command(() =>
        {
            // Each date text is parsed with the exact dd/MM/yyyy pattern the date setters write.
            // Text that doesn't match, such as a placeholder, becomes null, and that bound is left
            // out of the checks below.
            DateTime? ApproveStartDateValue = DateTime.TryParseExact(ApproveStartDate, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out var _ApproveStartDate) ? _ApproveStartDate : null;
            DateTime? ApproveEndDateValue = DateTime.TryParseExact(ApproveEndDate, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out var _ApproveEndDate) ? _ApproveEndDate : null;

            DateTime? AssetWarrantyStartDateValue = DateTime.TryParseExact(AssetWarrantyStartDate, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out var _AssetWarrantyStartDate) ? _AssetWarrantyStartDate : null;
            DateTime? AssetWarrantyEndDateValue = DateTime.TryParseExact(AssetWarrantyEndDate, "dd/MM/yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out var _AssetWarrantyEndDate) ? _AssetWarrantyEndDate : null;

            // Checked only when both ends parsed. For example, a start on the 10th and an end on
            // the 1st of the same month gives start > end, so an alert is shown and the command
            // stops. Equal dates pass.
            if (ApproveStartDateValue != null && ApproveEndDateValue != null && ApproveStartDateValue > ApproveEndDateValue)
            {
                App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, "กรุณาเลือกวันที่ได้รับให้ถูกต้อง", AppResource.Close);
                return;
            }
            // The same rule for the warranty range. It is reached only after the approve range has
            // passed, so a single run shows at most one alert.
            if (AssetWarrantyStartDateValue != null && AssetWarrantyEndDateValue != null && AssetWarrantyStartDateValue > AssetWarrantyEndDateValue)
            {
                App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, "กรุณาเลือกวันที่สิ้นสุดระยะเวลารับประกันระหว่างให้ถูกต้อง", AppResource.Close);
                return;
            }
        });

        /// <summary>
        /// ปุ่มล้างการค้นหาทรัพย์สิน
        /// </summary>
        public ICommand ClearCommand => new Command(() =>
        {
            AssetCode = null;
            AssetNumberGFMIS = null;
            // Clearing the type also empties AssetClasses and the class selection, and clearing
            // the organization empties Rooms and the room selection. The explicit class and room
            // assignments that follow only repeat that.
            SelectedPickerAssetTypeValue = null;
            SelectedPickerAssetClassValue = null;
            SelectedPickerOrganizationValue = null;
            SelectedPickerRoomValue = null;
            // Order matters: each date picker is set to DateTime.Now first, because that setter
            // writes a date in black, and only then is the text put back to AppResource.All in
            // gray.
            SelectedPickerApproveStartDateValue = DateTime.Now;
            ApproveStartDate = AppResource.All;
            ApproveStartDateTextColor = Color.Gray;
            SelectedPickerApproveEndDateValue = DateTime.Now;
            ApproveEndDate = AppResource.All;
            ApproveEndDateTextColor = Color.Gray;
            AssetSpecBrand = null;
            SelectedPickerAssetStatusValue = null;
            LifeTime = null;
            SelectedPickerAssetWarrantyStartDateValue = DateTime.Now;
            AssetWarrantyStartDate = AppResource.All;
            AssetWarrantyStartDateTextColor = Color.Gray;
            SelectedPickerAssetWarrantyEndDateValue = DateTime.Now;
            AssetWarrantyEndDate = AppResource.All;
            AssetWarrantyEndDateTextColor = Color.Gray;
            // Null skips the cost formatter, and if the cost is already null the setter returns at
            // once.
            CostValue = null;
        });

        /// <summary>
        /// ปุ่มสแกน QRCode
        /// </summary>
        public ICommand QRScanCommand => new Command(() =>
        {
            // A new scanner page is built on each run, and the handler is attached before the page
            // is handed out, so a found asset reaches AssetScanner_AssetFounded.
            var asp = new AssetScannerPage();
            asp.AssetFounded += AssetScanner_AssetFounded;
            // The view model does not navigate on its own. With no subscriber to OnPushPage, the
            // page is created but never shown.
            OnPushPage?.Invoke(this, asp);
        });
        /// <summary>
        /// Event The scanned asset is found; its code fills the search field
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            // Only the asset code is copied; the other filters stay as they are and no search is
            // started.
            AssetCode = e.code;
        }
        #endregion
        #endregion

        #region Constructor
        public AssetSearchPageViewModel()
        {
            // Same order as ClearCommand: the picker setter writes a date in black, so the
            // placeholder text and gray color are set after it. Picker values start at
            // DateTime.Now, time of day included.
            SelectedPickerApproveStartDateValue = DateTime.Now;
            ApproveStartDate = AppResource.All;
            ApproveStartDateTextColor = Color.Gray;
            SelectedPickerApproveEndDateValue = DateTime.Now;
            ApproveEndDate = AppResource.All;
            ApproveEndDateTextColor = Color.Gray;
            SelectedPickerAssetWarrantyStartDateValue = DateTime.Now;
            AssetWarrantyStartDate = AppResource.All;
            AssetWarrantyStartDateTextColor = Color.Gray;
            SelectedPickerAssetWarrantyEndDateValue = DateTime.Now;
            AssetWarrantyEndDate = AppResource.All;
            AssetWarrantyEndDateTextColor = Color.Gray;

            // These three are async void and not awaited, so the constructor returns before any
            // data arrives. Each result is applied through property setters when its call
            // completes. LoadRoomAsync with no argument passes orgId 0.
            LoadData();
            LoadClassesAsync();
            LoadRoomAsync();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs the three requests one after another and clears IsLoading before any result is
        /// applied. A list is assigned only when its response is non-null and Result is 0. Any
        /// other Result shows the response Message in an alert. A null response is passed over
        /// without notice, leaving that list as it was.
        /// </summary>
        private async void LoadData()
        {
            IsLoading = true;
            var responseAssetTypes = await ErpApiServices.GetAssetTypesAsync();
            var responseAssetTrackOrganization = await ErpApiServices.GetAssetTrackOrganizationAsync();
            var responseAssetStatuses = await ErpApiServices.GetAssetStatusesAsync();
            IsLoading = false;
            if (responseAssetTypes != null)
            {
                if (responseAssetTypes.Result == 0)
                {
                    AssetTypes = responseAssetTypes.Data;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, responseAssetTypes.Message, AppResource.Close);
                }
            }
            if (responseAssetTrackOrganization != null)
            {
                if (responseAssetTrackOrganization.Result == 0)
                {
                    Organizations = responseAssetTrackOrganization.Data;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, responseAssetTrackOrganization.Message, AppResource.Close);
                }
            }
            if (responseAssetStatuses != null)
            {
                if (responseAssetStatuses.Result == 0)
                {
                    AssetStatuses = responseAssetStatuses.Data;
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, responseAssetStatuses.Message, AppResource.Close);
                }
            }
        }

        private async void LoadClassesAsync(int assetTypeId = 0)
        {
            // Loads all classes into ClassList, then FilterClass applies whatever type is selected
            // by the time the response arrives.
            IsLoading = true;
            var response = await ErpApiServices.GetClassesAsync();
            IsLoading = false;
            if (response != null)
            {
                if (response.Result == 0)
                {
                    ClassList = response.Data;
                    FilterClass();
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
                    // On an error Result the cache is emptied, but FilterClass is not rerun, so
                    // AssetClasses keeps its current list.
                    ClassList = new List<ERPClass>();
                }
            }
        }

        /// <summary>
        /// No type, or a type Id of 0 or less, gives the whole cached list itself. Otherwise a new
        /// list is built with only the classes whose AssetTypeId equals the type Id; for example,
        /// type Id 3 keeps the classes with AssetTypeId 3.
        /// </summary>
        private void FilterClass()
        {
            // drop down 
            if (SelectedPickerAssetTypeValue == null || SelectedPickerAssetTypeValue.Id <= 0)
            {
                AssetClasses = ClassList;
            }
            else
            {
                AssetClasses = ClassList?.Where(x => x.AssetTypeId == SelectedPickerAssetTypeValue.Id)?.ToList();
            }
        }

        private async void LoadRoomAsync(int orgId = 0)
        {
            // Called with 0 from the constructor and with the chosen organization's Id from that
            // setter. A successful response replaces RoomList, and FilterRoom then narrows it by
            // the organization selected when the response arrives. An error Result only shows the
            // message, and RoomList keeps its previous content.
            IsLoading = true;
            var response = await ErpApiServices.GetRoomAsync(orgId);
            IsLoading = false;
            if (response != null)
            {
                if (response.Result == 0)
                {
                    RoomList = response.Data;
                    FilterRoom();
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Works like FilterClass: with no organization, or an Id of 0 or less, all of RoomList is
        /// shown. Otherwise only rooms whose OrganizationId matches are kept, so rooms returned for
        /// another organization are dropped.
        /// </summary>
        private void FilterRoom()
        {
            // drop down 
            if (SelectedPickerOrganizationValue == null || SelectedPickerOrganizationValue.Id <= 0)
            {
                Rooms = RoomList;
            }
            else
            {
                Rooms = RoomList?.Where(x => x.OrganizationId == SelectedPickerOrganizationValue.Id)?.ToList();
            }
        }

        /// <summary>
        /// The last room list returned by GetRoomAsync; FilterRoom derives Rooms from it.
        /// </summary>
        List<ERPRoom> RoomList = new List<ERPRoom>();

        #region CostTextFocus
        /// <summary>
        /// Puts the displayed cost into a form that can be edited. A positive value is shown with
        /// "#,0.##", so 1234.50 becomes 1,234.5, with group and decimal signs from the current
        /// culture. Zero, negative or unparsable text becomes empty. The result still passes
        /// through the CostValue setter and its formatter.
        /// </summary>
        public void CostFocus()
        {
            if (decimal.TryParse(_costValue, out var result))
            {
                CostValue = (result <= decimal.Zero) ? "" : result.ToString("#,0.##");
            }
            else
            {
                CostValue = "";
            }
        }

        /// <summary>
        /// Writes the backing field directly, skipping the setter's formatter and color update,
        /// then raises the notification by hand. A positive value gets grouping and two decimals
        /// through "N2", so 1234.5 becomes 1,234.50. Zero, negative or unparsable text becomes
        /// null.
        /// </summary>
        public void CostUnFocus()
        {
            if (decimal.TryParse(_costValue, out var result) && result > decimal.Zero)
            {
                _costValue = result.ToString("N2");
            }
            else
            {
                _costValue = null;
            }
            OnPropertyChanged("CostValue");
        }

        public void ApproveStartDateUnFocus()
        {
            // Writes the picker's date back into the text when the text doesn't parse or differs
            // from the picker value. The comparison includes the time of day, so a picker value
            // holding a time, as DateTime.Now does, won't match date-only text, and the text is
            // rewritten. Parsing here follows the culture's general rules, not the exact
            // dd/MM/yyyy that StartSearchCommand uses.
            DateTime? OtherDate = DateTime.TryParse(ApproveStartDate, out var otherDate) ? otherDate : null;
            if (OtherDate == null || _selectedPickerApproveStartDateValue != OtherDate)
                SelectedPickerApproveStartDateValue = _selectedPickerApproveStartDateValue;
        }

        public void ApproveEndDateUnFocus()
        {
            // Same rule as ApproveStartDateUnFocus, applied to the approve end date.
            DateTime? OtherDate = DateTime.TryParse(ApproveEndDate, out var otherDate) ? otherDate : null;
            if (OtherDate == null || _selectedPickerApproveEndDateValue != OtherDate)
                SelectedPickerApproveEndDateValue = _selectedPickerApproveEndDateValue;
        }

        public void AssetWarrantyStartDateUnFocus()
        {
            // Same rule, applied to the warranty start date and its picker value.
            DateTime? OtherDate = DateTime.TryParse(AssetWarrantyStartDate, out var otherDate) ? otherDate : null;
            if (OtherDate == null || _selectedPickerAssetWarrantyStartDateValue != OtherDate)
                SelectedPickerAssetWarrantyStartDateValue = _selectedPickerAssetWarrantyStartDateValue;
        }

        public void AssetWarrantyEndDateUnFocus()
        {
            // Same rule, applied to the warranty end date and its picker value.
            DateTime? OtherDate = DateTime.TryParse(AssetWarrantyEndDate, out var otherDate) ? otherDate : null;
            if (OtherDate == null || _selectedPickerAssetWarrantyEndDateValue != OtherDate)
                SelectedPickerAssetWarrantyEndDateValue = _selectedPickerAssetWarrantyEndDateValue;
        }
        #endregion
        #endregion
    }
}
