/*
 * Backs an approvals list screen. It loads a page of approval records, either for the signed-in
 * manager or for one chosen employee, turns each record into a display row with a status colour,
 * an icon, a localized name, a date and time range and a profile picture, and then publishes the
 * rows to the bound list. The filters live in static App fields: the request-only flag, the date
 * range and the employee id. The constructor restores them, and the search and refresh commands
 * reuse them. bindList runs the API call on a background task and fills faces from a persisted
 * picture cache. It then hands the rows to LoadRemainingImage, which fetches missing pictures,
 * updates and saves the cache, and only then assigns listApproval on the main thread.
 */
using MobileTAv4;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Most bindable properties raise change notification through OnPropertyChanged. isFilter,
    /// CheckCount and listApprovalAll are plain stored values that raise nothing.
    /// </summary>
    public class ApprovalViewModel : BaseViewModel
    {
        private string _IconLeaveType = "";
        private bool _ShowFilterPanel;
        private string _filterIcon;
        private bool _ShowHintPanel;
        private MobileTAv4.API.TeamMemberData _selectedEmp;
        /// <summary>
        /// Starts as an empty list rather than null, so the addData path in bindList has rows to
        /// copy before any load has finished.
        /// </summary>
        private List<TeamApprovalForShow> _listApproval = new List<TeamApprovalForShow>();
        private DateTime _startDate;
        private DateTime _MaxDateEnd;
        private DateTime _endDate;
        private bool _NewRequest;
        private string _IconSearch;
        private bool _EmployeeFilterVisible;
        private bool _SearchWithDate;
        private string _GetStartDate;
        private string _GetEndDate;
        private bool _isFilter;
        private int _CheckCount;
        private bool _isRefreshing;
        private bool _IsEnableBtn;
        private bool _IsOnInitial;
        private bool _IsLoading;
        private string _EmployeeFilter;
        private List<TeamApprovalForShow> _listApprovalAll;

        public ICommand RefreshList { get; private set; }
        public ICommand Filter_Click { get; private set; }
        public ICommand ShowHint_Click { get; private set; }

        public bool ShowFilterPanel
        {
            get => _ShowFilterPanel;
            set
            {
                _ShowFilterPanel = value;
                OnPropertyChanged();
            }
        }
        public string filterIcon
        {
            get => _filterIcon;
            set
            {
                _filterIcon = value;
                OnPropertyChanged();
            }
        }

        public bool ShowHintPanel
        {
            get => _ShowHintPanel;
            set
            {
                _ShowHintPanel = value;
                OnPropertyChanged();
            }
        }

        public string IconLeaveType
        {
            get => _IconLeaveType;
            set
            {
                _IconLeaveType = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Runs only when at least one row still lacks a picture. It fills faces from the current
        /// cache, then publishes the whole list and clears both loading flags.
        /// </summary>
        private void UpdateImage(List<TeamApprovalForShow> teamApprovalForShows)
        {
            if (teamApprovalForShows != null && teamApprovalForShows.Any(x => !x.setImaged))
            {
                // Called from a background continuation, so the row updates and the bound-property
                // changes are marshalled onto the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (var apv in teamApprovalForShows.Where(x => !x.setImaged))
                    {
                        if (_employeePictures != null && _employeePictures.Any(x => x.employeeId == apv.employeeId))
                        {
                            var photo = _employeePictures.First(x => x.employeeId == apv.employeeId).picture;
                            apv.getMemberFace = Utility.ImageBase64toImageSource(photo, "profile_generic.png", false);
                            apv.setImaged = true;
                        }
                        else
                        {
                            apv.getMemberFace = Utility.ImageBase64toImageSource(string.Empty, "profile_generic.png", false);
                            // A row with no cached picture keeps the generic placeholder and stays
                            // marked as not set.
                            apv.setImaged = false;
                        }
                    }

                    //defer binding until all image are loaded.
                    listApproval = teamApprovalForShows;
                    IsLoading = false;
                    IsRefreshing = false;
                });
            }
        }
        /// <summary>
        /// Receives the full row list from bindList. Rows not yet marked as set trigger one picture
        /// request before UpdateImage runs. If every row already has its face, the list is
        /// published directly.
        /// </summary>
        private async void LoadRemainingImage(List<TeamApprovalForShow> teamApprovalForShows)
        {
            if (teamApprovalForShows.Any(x => !x.setImaged))
            {
                // Asks only for ids still missing, without duplicates. For example, rows for
                // employees A, A and B with no picture produce the request [A, B].
                var responseEmpPic = await MobileTA_API_Service.GetEmployeePictures(teamApprovalForShows.Where(x => !x.setImaged).Select(e => e.employeeId).Distinct().ToList(), false);
                if (responseEmpPic.Success)
                {
                    if (responseEmpPic.Data is List<EmployeePicture> pictures)
                    {
                        // Only entries with returnCode 0 and a non-empty picture are merged. If
                        // none qualify, the cache is not saved, but the list is still published
                        // below.
                        if (pictures.Any(x => x.returnCode == 0 && !string.IsNullOrEmpty(x.picture)))
                        {
                            // The cache can be null here, because bindList assigns whatever the
                            // stored-property read returned.
                            _employeePictures ??= new List<EmployeePicture>();
                            foreach (var np in pictures.Where(x => x.returnCode == 0 && !string.IsNullOrEmpty(x.picture)))
                            {
                                // Merges into the cache: an employee already present gets the new
                                // picture in place, and any other employee is appended.
                                var op = _employeePictures.FirstOrDefault(x => x.employeeId == np.employeeId);
                                if (op != null)
                                {
                                    op.picture = np.picture;
                                }
                                else
                                {
                                    _employeePictures.Add(np);
                                }
                            }
                            // Saved under the same key that bindList reads, so the next load can
                            // fill these faces without a fetch.
                            await App.SavePropertierData("APP_PROP_EMPLOYEE_PICTURE_KEY", _employeePictures);
                        }
                    }
                }
                // Runs even when the fetch failed or returned nothing. Those rows keep the
                // placeholder, and the list is still published with the loading flags cleared.
                UpdateImage(teamApprovalForShows);
            }
            else
            {
                // Every face came from the cache, so the list can be published at once without a
                // fetch, on the main thread as in UpdateImage.
                Device.BeginInvokeOnMainThread(() =>
                {
                    listApproval = teamApprovalForShows;
                    IsLoading = false;
                    IsRefreshing = false;
                });
            }
        }
        /// <summary>
        /// Choosing an employee shows the employee filter chip with its text. Clearing the choice
        /// hides the chip and blanks the text.
        /// </summary>
        public MobileTAv4.API.TeamMemberData selectedEmp
        {
            get => _selectedEmp;
            set
            {
                _selectedEmp = value;
                if (_selectedEmp != null)
                {
                    EmployeeFilterVisible = true;
                    // For example, id 1001 with a first and last name gives "1001 First Last".
                    EmployeeFilter = (_selectedEmp.employeeId + " " + selectedEmp.firstName + " " + _selectedEmp.lastName);
                }
                else
                {
                    EmployeeFilterVisible = false;
                    EmployeeFilter = "";
                }
                OnPropertyChanged();
            }
        }

        public List<TeamApprovalForShow> listApproval
        {
            get => _listApproval;
            set
            {
                _listApproval = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keeps GetStartDate in step as a formatted string. btnSearch_ClickedEvent checks that
        /// string for emptiness before sending a date range.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                GetStartDate = _startDate.ToDateFormat();
                OnPropertyChanged();
            }
        }
        public DateTime MaxDateEnd
        {
            get => _MaxDateEnd;
            set
            {
                _MaxDateEnd = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Keeps GetEndDate in step as a formatted string, just as StartDate does for the start.
        /// </summary>
        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                GetEndDate = _endDate.ToDateFormat();
                OnPropertyChanged();
            }
        }

        public bool NewRequest
        {
            get => _NewRequest;
            set
            {
                _NewRequest = value;
                OnPropertyChanged();
            }
        }

        public string IconSearch
        {
            get => _IconSearch;
            set
            {
                _IconSearch = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also switches IconSearch: a search icon while hidden, and a close icon while an employee
        /// filter is shown.
        /// </summary>
        public bool EmployeeFilterVisible
        {
            get => _EmployeeFilterVisible;
            set
            {
                _EmployeeFilterVisible = value;
                if (_EmployeeFilterVisible == false)
                {
                    IconSearch = "fa-search";
                }
                else
                {
                    IconSearch = "fa-close";
                }
                OnPropertyChanged();
            }
        }

        public bool SearchWithDate
        {
            get => _SearchWithDate;
            set
            {
                _SearchWithDate = value;
                OnPropertyChanged();
            }
        }

        public string GetStartDate
        {
            get => _GetStartDate;
            set
            {
                _GetStartDate = value;
                OnPropertyChanged();
            }
        }
        public string GetEndDate
        {
            get => _GetEndDate;
            set
            {
                _GetEndDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to true by a search and to false by a refresh. Changes raise no notification.
        /// </summary>
        public bool isFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
            }
        }

        /// <summary>
        /// Holds the number of records in the last response page, which is at most the window size
        /// bindList asks for.
        /// </summary>
        public int CheckCount
        {
            get { return _CheckCount; }
            set
            {
                _CheckCount = value;
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public bool IsEnableBtn
        {
            get => _IsEnableBtn;
            set
            {
                _IsEnableBtn = value;
                OnPropertyChanged();
            }
        }

        public bool IsOnInitial
        {
            get => _IsOnInitial;
            set
            {
                _IsOnInitial = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// One flag drives several others: buttons are disabled and IsBusy follows it. IsOnInitial
        /// is true only while loading with an empty list. A first load therefore shows the initial
        /// state, while a paging load with 20 rows already shown does not.
        /// </summary>
        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                _IsLoading = value;
                IsEnableBtn = !value;
                IsBusy = value;
                IsOnInitial = _IsLoading && (listApproval == null || listApproval.Count <= 0);
                OnPropertyChanged();
            }
        }
        public string EmployeeFilter
        {
            get { return _EmployeeFilter; }
            set
            {
                _EmployeeFilter = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Stored without change notification.
        /// </summary>
        public List<TeamApprovalForShow> listApprovalAll
        {
            get { return _listApprovalAll; }
            set
            {
                _listApprovalAll = value;
            }
        }

        /// <summary>
        /// A picture cache shared by bindList, LoadRemainingImage and UpdateImage. Each bindList
        /// pass replaces it wholesale with the persisted copy.
        /// </summary>
        private List<MobileTAv4.API.EmployeePicture> _employeePictures = new List<MobileTAv4.API.EmployeePicture>();

        /// <summary>
        /// Sets defaults first, then overrides them with the filter state saved on App, so
        /// reopening the page keeps the last filters before the first load starts.
        /// </summary>
        public ApprovalViewModel()
        {
            EmployeeFilter = MobileTAv4.Resources.Language.LocaleResource.filterEmployee;
            RefreshList = new Command(RefreshListEvent);
            Filter_Click = new Command(Filter_ClickEvent);
            ShowHint_Click = new Command(ShowHint_ClickEvent);
            IsLoading = false;
            ShowFilterPanel = false;
            ShowHintPanel = false;
            // The defaults are today and tomorrow. They are replaced only when a date search was
            // saved.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today.AddDays(1);
            EmployeeFilterVisible = false;
            SearchWithDate = App.ApprovalSearchWithDate;
            if (SearchWithDate)
            {
                EndDate = App.ApprovalEndDate;
                StartDate = App.ApprovalStartDate;
            }
            // The resource text set at the top is overwritten here by the saved employee filter.
            // The chip is visible only when that saved text is non-empty.
            EmployeeFilter = App.ApprovalEmployee;
            NewRequest = App.ApprovalRequest;
            if (EmployeeFilter == "")
            {
                EmployeeFilterVisible = false;
            }
            else
            {
                EmployeeFilterVisible = true;
            }
            // The filled-filter icon means no filter is active: not request-only, no date search
            // and no employee id. Any active filter shows the clear-filters icon.
            // btnSearch_ClickedEvent applies the same rule.
            if (!App.ApprovalRequest && !App.ApprovalSearchWithDate && App.ApprovalEmployeeId == "")
            {
                filterIcon = "DataFilledFiltericon.png";
            }
            else
            {
                filterIcon = "DataClearFiltersicon.png";
            }
            // ~3~ -> init. data
            bindList();
        }
        /// <summary>
        /// Ignored while a load is running. Otherwise it clears the rows, closes both panels and
        /// reloads from the first page using the App filter state.
        /// </summary>
        public void btnSearch_ClickedEvent()
        {
            if (!IsLoading)
            {
                var startDate = "";
                var endDate = "";

                listApproval = new List<TeamApprovalForShow>();
                ShowFilterPanel = false;
                ShowHintPanel = false;
                isFilter = true;

                //~1~ check withDate
                if (App.ApprovalSearchWithDate && GetStartDate != "" && GetEndDate != "")
                {
                    // Pinning the en-US culture keeps the Gregorian calendar whatever the device
                    // culture is. The result is eight digits: year, month, day.
                    startDate = App.ApprovalStartDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                    endDate = App.ApprovalEndDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                }

                //~2~ check filter icon
                if (!App.ApprovalRequest && !App.ApprovalSearchWithDate && App.ApprovalEmployeeId == "")
                {
                    filterIcon = "DataFilledFiltericon.png";
                }
                else
                {
                    filterIcon = "DataClearFiltersicon.png";
                }
                // addData is false, so the request starts again at the first window.
                bindList(false, startDate, endDate);
            }
        }
        /// <summary>
        /// Builds one page of rows. With addData the new page is appended to the rows already
        /// shown, and the combined list is republished. Returns at once, because the work runs on a
        /// background task that finishes through LoadRemainingImage.
        /// </summary>
        public void bindList(bool addData = false, string startDate = "", string endDate = "")
        {
            Color getColor;
            var temp = new List<TeamApprovalForShow>();
            getColor = default(Color);
            var time = string.Empty;
            var date = string.Empty;
            var empFullName = string.Empty;
            var leaveTypeName = string.Empty;
            var newRequest = string.Empty;
            // Default request window, sent as strings. When paging with 20 rows already shown,
            // these become "21" and "40".
            var start = "1";
            var end = "20";
            string emptyEnumValue = string.Empty;
            string employee = string.Empty;
            string sortfield = string.Empty;
            string typeId = string.Empty;
            string requestId = string.Empty;
            string status = string.Empty;
            string getIcon = string.Empty;
            MobileTAv4.API.ResponseObject responseTeamMember = new MobileTAv4.API.ResponseObject();
            var lstApprovalData = new List<ApprovalData>();
            ImageSource getEmpImage = null;
            // A pull-to-refresh already shows its own spinner, so the loading state is set only
            // for other loads. Both flags are cleared when the load ends.
            if (!IsRefreshing)
            {
                IsLoading = true;
            }
            if (addData)
            {
                // Copies the current rows so the new page is added after them.
                temp.AddRange(listApproval);
                start = (temp.Count + 1).ToString();
                end = (temp.Count + 20).ToString();
            }
            if (App.ApprovalRequest)
            {
                newRequest = "request";
            }
            else
            {
                newRequest = "";
            }
            // Drops any dates passed in when date search is off, so a stale range from the caller
            // cannot filter the list.
            if (App.ApprovalSearchWithDate == false)
            {
                startDate = "";
                endDate = "";
            }
            Task.Run(
                async () =>
                {
                    // ~0~ get Employee picture from cache
                    var localemployeePictures = await App.GetPropertierDataAsync<List<EmployeePicture>>("APP_PROP_EMPLOYEE_PICTURE_KEY");
                    // Replaces the in-memory cache with the stored copy, which may be null.
                    _employeePictures = localemployeePictures;
                    bool setImage;

                    // ~1~ context base on mode
                    if (App.ApprovalEmployeeId == "")
                    {
                        responseTeamMember = await MobileTA_API_Service.GetApprovals_by_ManagerId(App.ProfileData.employeeId, start, end, emptyEnumValue, emptyEnumValue, startDate, endDate, employee, sortfield, typeId, requestId, status, newRequest, "yes");
                    }
                    else
                    {
                        responseTeamMember = await MobileTA_API_Service.GetApprovals_by_EmployeeId(App.ApprovalEmployeeId, start, end, emptyEnumValue, emptyEnumValue, startDate, endDate, employee, sortfield, typeId, requestId, status, newRequest, "yes");
                    }

                    // With no data, the flags are cleared from this background task and the
                    // current list is left as it was. Search and refresh have already emptied it.
                    if ((List<ApprovalData>)responseTeamMember.Data == null)
                    {
                        IsLoading = false;
                        IsRefreshing = false;
                        return;
                    }
                    // ~2~ build lst data for filter
                    CheckCount = ((List<ApprovalData>)responseTeamMember.Data).Count;
                    lstApprovalData = ((List<ApprovalData>)(responseTeamMember.Data)).ToList();

                    foreach (ApprovalData en in lstApprovalData)
                    {
                        // Per-row values are reset so one record's colour, dates and placeholder
                        // face do not carry over to the next.
                        getColor = default(Color);
                        date = string.Empty;
                        time = string.Empty;
                        getEmpImage = Utility.ImageBase64toImageSource("", "profile_generic.png", false);

                        //~1~ proceed status
                        if (en.proceedStatus == "Reject")
                        {
                            getColor = Color.FromHex("A00000");
                        }
                        else if (en.proceedStatus == "Request")
                        {
                            getColor = Color.FromHex("0078D3");
                        }
                        else if (en.proceedStatus == "Approve")
                        {
                            getColor = Color.FromHex("019F2A");
                        }
                        else if (en.proceedStatus == "Cancel")
                        {
                            getColor = Color.Gray;
                        }

                        //~2~ format from & to
                        date = en.fromDate.ToDateFormat();
                        // The end date is appended only when it differs once formatted, so a
                        // single-day request shows one date.
                        if (!String.IsNullOrEmpty(en.toDate) && en.fromDate.ToDateFormat() != en.toDate.ToDateFormat())
                        {
                            date += " - " + en.toDate.ToDateFormat();
                        }
                        time = en.fromTime.ToTimeFormat("HH:mm");
                        // The end time is appended only when the raw times differ, so equal times
                        // show just one HH:mm value.
                        if (!(String.IsNullOrEmpty(en.toTime)) && en.fromTime != en.toTime)
                        {
                            time += " - " + en.toTime.ToTimeFormat("HH:mm");
                        }

                        //ForApprove
                        if (App.ProfileData == null || string.IsNullOrWhiteSpace(App.ProfileData.language) || App.ProfileData.language == "en-US")
                        {
                            empFullName = en.FullName;
                            leaveTypeName = en.DisplayTypeOnlyTextEN;
                        }
                        else
                        {
                            empFullName = en.FullNameTh;
                            leaveTypeName = en.DisplayTypeOnlyTextTH;
                        }

                        //getIcon
                        if (en.flowType == "Leave")
                        {
                            getIcon = "fa-university";
                        }
                        else if (en.flowType == "Onsite")
                        {
                            getIcon = "fa-briefcase";
                        }
                        else if (en.flowType == "Entry")
                        {
                            getIcon = "fa-id-card-o";
                        }
                        else if (en.flowType == "OverTime")
                        {
                            getIcon = "fa-clock-o";
                        }

                        // ~3~ get image from cache
                        if (_employeePictures != null && _employeePictures.Any(x => x.employeeId == en.employeeId))
                        {
                            var photo = _employeePictures.First(x => x.employeeId == en.employeeId).picture;
                            getEmpImage = Utility.ImageBase64toImageSource(photo, "profile_generic.png", false);
                            setImage = true;
                        }
                        else
                        {
                            getEmpImage = Utility.ImageBase64toImageSource(string.Empty, "profile_generic.png", false);
                            setImage = false;
                        }

                        // ~4~ bind datasource
                        temp.Add(
                               new TeamApprovalForShow
                               {
                                   getMemberFace = getEmpImage,
                                   icon = getIcon,
                                   employeeId = en.employeeId,
                                   fullName = empFullName,
                                   date = date,
                                   time = time,
                                   fullTime = (date + " " + time),
                                   leaveTypeName = leaveTypeName,
                                   proceedStatus = getColor,
                                   en = en,
                                   setImaged = setImage
                               }
                           );
                    }

                    // ~5~ check and download remaining image
                    LoadRemainingImage(temp);

                });
        }

        /// <summary>
        /// Toggles the filter panel and always closes the hint panel, so at most one of the two is
        /// open.
        /// </summary>
        private void Filter_ClickEvent()
        {
            // ~1~ hide 
            ShowHintPanel = false;

            if (ShowFilterPanel)
            {
                ShowFilterPanel = false;
            }
            else
            {
                ShowFilterPanel = true;
            }
        }

        /// <summary>
        /// Toggles the hint panel and always closes the filter panel.
        /// </summary>
        private void ShowHint_ClickEvent()
        {
            ShowFilterPanel = false;

            if (ShowHintPanel)
            {
                ShowHintPanel = false;
            }
            else
            {
                ShowHintPanel = true;
            }
        }

        /// <summary>
        /// Reloads from the first page with the saved filters and marks the load as unfiltered. If
        /// a load is already running, it only clears the refresh indicator instead of starting a
        /// second load.
        /// </summary>
        private void RefreshListEvent()
        {
            if (!IsLoading)
            {
                IsRefreshing = true;
                isFilter = false;
                listApproval = new List<TeamApprovalForShow>();
                bindList();
            }
            else
            {
                IsRefreshing = false;
            }
        }
        /// <summary>
        /// A display row for one approval. Its auto-properties do not call OnPropertyChanged, so
        /// values changed after publication would not reach bound views. That is why faces are set
        /// before listApproval is assigned.
        /// </summary>
        public class TeamApprovalForShow : INotifyPropertyChanged
        {
            public string employeeId { get; set; }
            public string fullName { get; set; }
            public string date { get; set; }
            public string time { get; set; }
            public string icon { get; set; }
            public string fullTime { get; set; }
            public string leaveTypeName { get; set; }
            public Color proceedStatus { get; set; }
            public ApprovalData en { get; set; }
            public ImageSource getMemberFace { get; set; }
            /// <summary>
            /// True only when the face came from a cached picture. LoadRemainingImage uses it to
            /// choose which ids to fetch.
            /// </summary>
            public bool setImaged { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
