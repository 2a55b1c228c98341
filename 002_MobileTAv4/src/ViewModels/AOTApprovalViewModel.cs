/*
 * Loads one page of approval requests for the signed-in manager or for one chosen employee, turns
 * each into a display row with a status colour, a flow icon, date and time ranges and a profile
 * picture, and publishes the rows through listApproval. The filters come from App static
 * properties (ApprovalRequest, ApprovalSearchWithDate, the approval dates and ApprovalEmployeeId),
 * which the constructor copies into its own bindable state before loading the first page. bindList
 * does the fetch and row building on a background task, then hands the rows to LoadRemainingImage.
 * LoadRemainingImage fetches pictures the stored cache lacks, merges and saves them, and then
 * publishes the list on the main thread through UpdateImage. Search and pull-to-refresh both clear
 * the list and reload from row 1, and both are ignored while IsLoading is set.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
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
    public class AOTApprovalViewModel : BaseViewModel
    {
        string _IconLeaveType = "";
        /// <summary>
        /// Bound in the constructor to RefreshListEvent; Filter_Click and ShowHint_Click likewise
        /// go to the panel toggles below.
        /// </summary>
        public ICommand RefreshList { get; private set; }
        public ICommand Filter_Click { get; private set; }
        public ICommand ShowHint_Click { get; private set; }
        private bool _ShowFilterPanel;
        public bool ShowFilterPanel
        {
            get
            {
                return _ShowFilterPanel;
            }
            set
            {
                _ShowFilterPanel = value;
                OnPropertyChanged(nameof(ShowFilterPanel));
            }
        }

        private string _filterIcon;
        /// <summary>
        /// Holds one of two image names, chosen in the constructor and in btnSearch_ClickedEvent
        /// from whether any filter is active.
        /// </summary>
        public string filterIcon
        {
            get
            {
                return _filterIcon;
            }
            set
            {
                _filterIcon = value;
                OnPropertyChanged(nameof(filterIcon));

            }
        }

        private bool _ShowHintPanel;
        public bool ShowHintPanel
        {
            get
            {
                return _ShowHintPanel;
            }
            set
            {
                _ShowHintPanel = value;
                OnPropertyChanged(nameof(ShowHintPanel));

            }
        }
        public string IconLeaveType
        {
            get { return _IconLeaveType; }
            set
            {
                _IconLeaveType = value;
                OnPropertyChanged(nameof(IconLeaveType));
            }
        }
        /// <summary>
        /// Rows currently shown. The list is always replaced rather than edited in place, so the
        /// setter raises a change each time; bindList copies it when appending the next page.
        /// </summary>
        List<AOTTeamApprovalForShow> _listApproval = new List<AOTTeamApprovalForShow>();

        /// <summary>
        /// Updates the image.
        /// </summary>
        /// <param name="teamApprovalForShows">The team approval for shows.</param>
        private void UpdateImage(List<AOTTeamApprovalForShow> teamApprovalForShows)
        {
            // Does nothing for a null list, and acts only while at least one row still lacks a
            // picture.
            if (teamApprovalForShows != null)
            {
                if (teamApprovalForShows.Any(x => !x.setImaged))
                {
                    // Called from the background work started by bindList, so image sources, the
                    // bound list and the loading flags are set on the UI thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        foreach (var apv in teamApprovalForShows.Where(x => !x.setImaged))
                        {
                            // A row whose employee is in the picture cache gets the decoded
                            // picture and is marked; any other row gets the generic placeholder
                            // and stays unmarked.
                            if (_employeePictures != null && _employeePictures.Any(x => x.employeeId == apv.employeeId))
                            {
                                var getPicture = _employeePictures.First(x => x.employeeId == apv.employeeId).picture;
                                apv.getMemberFace = Utility.ImageBase64toImageSource(getPicture, "profile_generic.png", false);
                                apv.setImaged = true;
                            }
                            else
                            {
                                apv.getMemberFace = Utility.ImageBase64toImageSource("", "profile_generic.png", false);
                                apv.setImaged = false;
                            }
                        }

                        // The setter raises the change that makes the view pick up the pictures
                        // set on the rows above.
                        listApproval = teamApprovalForShows;
                        IsLoading = false;
                        IsRefreshing = false;
                    });
                }
            }
        }

        /// <summary>
        /// Loads the remaining image.
        /// </summary>
        /// <param name="teamApprovalForShows">The team approval for shows.</param>
        private async void LoadRemainingImage(List<AOTTeamApprovalForShow> teamApprovalForShows)
        {
            // async void, so the background task in bindList does not wait for it to finish.
            if (teamApprovalForShows.Any(x => !x.setImaged))
            {
                // Asks only for distinct ids of rows still without a picture. For example, rows
                // for employees A, A and B with no picture request the list [A, B].
                ResponseObject response = await MobileTA_API_Service.GetEmployeePictures(teamApprovalForShows.Where(x => !x.setImaged).Select(e => e.employeeId).Distinct().ToList(), false);
                if (response.Success)
                {
                    var getData = response.Data as List<EmployeePicture>;
                    if (getData != null)
                    {
                        // Only entries with returnCode 0 and a non-empty picture are merged. An
                        // entry for an employee already cached overwrites that picture, and any
                        // other entry is appended, so the merge adds no second entry for an
                        // employee it already holds.
                        if (getData.Any(x => x.returnCode == 0 && !string.IsNullOrEmpty(x.picture)))
                        {
                            if (_employeePictures == null)
                            {
                                _employeePictures = new List<EmployeePicture>();
                            }
                            foreach (var np in getData.Where(x => x.returnCode == 0 && !string.IsNullOrEmpty(x.picture)))
                            {
                                
                                var getExistEmpPicture = _employeePictures.FirstOrDefault(x => x.employeeId == np.employeeId);
                                if (getExistEmpPicture != null)
                                {
                                    getExistEmpPicture.picture = np.picture;
                                }
                                else
                                {
                                    _employeePictures.Add(np);
                                }
                            }

                            // Saved under the same key bindList reads at its start, so later loads
                            // start with these pictures.
                            await App.SavePropertierData("APP_PROP_EMPLOYEE_PICTURE_KEY", _employeePictures);
                        }
                    }
                }
                // Runs whether or not the request succeeded; rows that still have no picture keep
                // the placeholder.
                UpdateImage(teamApprovalForShows);

            }
            else
            {
                // Every row already has its picture, so the list is published directly.
                Device.BeginInvokeOnMainThread(() =>
                {
                    listApproval = teamApprovalForShows;
                    IsLoading = false;
                    IsRefreshing = false;
                });
            }


        }
        TeamMemberData _selectedEmp;
        /// <summary>
        /// Setting an employee shows the filter label as "id first last", for example "0012 A B",
        /// and switches the search icon to close. Setting null hides the label and clears its text.
        /// </summary>
        public TeamMemberData selectedEmp
        {
            get { return _selectedEmp; }
            set
            {
                _selectedEmp = value;
                if (_selectedEmp != null)
                {
                    EmployeeFilterVisible = true;
                    EmployeeFilter = _selectedEmp.employeeId + " " + selectedEmp.firstName + " " + _selectedEmp.lastName;
                }
                else
                {
                    EmployeeFilterVisible = false;
                    EmployeeFilter = "";
                }
                OnPropertyChanged(nameof(selectedEmp));
            }
        }

        public List<AOTTeamApprovalForShow> listApproval
        {
            get { return _listApproval; }
            set
            {
                _listApproval = value;
                OnPropertyChanged(nameof(listApproval));
            }
        }

        private DateTime _startDate;
        /// <summary>
        /// Also refreshes GetStartDate, the display string btnSearch_ClickedEvent checks before
        /// sending dates.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                GetStartDate = Utility.ToDateFormat(_startDate);
                OnPropertyChanged(nameof(StartDate));
            }
        }
        private DateTime _MaxDateEnd;
        public DateTime MaxDateEnd
        {
            get
            {
                return _MaxDateEnd;
            }
            set
            {
                _MaxDateEnd = value;
                OnPropertyChanged(nameof(MaxDateEnd));
            }
        }
        private DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                _endDate = value;
                GetEndDate = Utility.ToDateFormat(_endDate);
                OnPropertyChanged(nameof(EndDate));
            }
        }

        private bool _NewRequest;
        public bool NewRequest
        {
            get { return _NewRequest; }
            set
            {
                _NewRequest = value;
                OnPropertyChanged(nameof(NewRequest));
            }
        }
        private string _IconSearch;
        public string IconSearch
        {
            get
            {
                return _IconSearch;
            }
            set
            {
                _IconSearch = value;
                OnPropertyChanged(nameof(IconSearch));
            }
        }
        private bool _EmployeeFilterVisible;
        /// <summary>
        /// The search icon follows this flag: "fa-search" when hidden and "fa-close" when shown.
        /// </summary>
        public bool EmployeeFilterVisible
        {
            get
            {
                return _EmployeeFilterVisible;
            }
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
                OnPropertyChanged(nameof(EmployeeFilterVisible));
            }
        }
        private bool _SearchWithDate;
        public bool SearchWithDate
        {
            get { return _SearchWithDate; }
            set
            {
                _SearchWithDate = value;
                OnPropertyChanged(nameof(SearchWithDate));
            }
        }
        /// <summary>
        /// Ignored while a load is running. Otherwise it empties the list, closes both panels,
        /// marks the view as filtered and reloads from row 1.
        /// </summary>
        public void btnSearch_ClickedEvent()
        {
            if (!IsLoading)
            {
                string startDate = "";
                string endDate = "";
                this.listApproval = new List<AOTTeamApprovalForShow>();
                this.ShowFilterPanel = false;
                this.ShowHintPanel = false;
                isFilter = true;

                if (App.ApprovalSearchWithDate)
                {
                    // Dates are sent only when date search is on and both display strings are
                    // non-empty. The values come from App.ApprovalStartDate and
                    // App.ApprovalEndDate, not from StartDate and EndDate.
                    if (GetStartDate != "" && GetEndDate != "")
                    {
                        // The en-US culture makes the year Gregorian whatever the device locale
                        // is; the form is four year digits, then two for the month and two for the
                        // day, with no separators.
                        startDate = App.ApprovalStartDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                        endDate = App.ApprovalEndDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                    }
                }
                // With no request filter, no date search and no employee selected, the plain
                // filter icon is shown; any active filter shows the clear-filters icon.
                if (!App.ApprovalRequest && !App.ApprovalSearchWithDate && App.ApprovalEmployeeId == "")
                {
                    filterIcon = "DataFilledFiltericon.png";
                }
                else
                {
                    filterIcon = "DataClearFiltersicon.png";
                }
                bindList(false, startDate, endDate);
            }
        }

        /// <summary>
        /// The order matters. Dates default to today and tomorrow, and the saved App dates replace
        /// them only when date search is on. The resource text for EmployeeFilter is replaced at
        /// once by App.ApprovalEmployee, whose emptiness decides whether the label is shown. Only
        /// after all this is the first page loaded.
        /// </summary>
        public AOTApprovalViewModel()
        {
            EmployeeFilter = LocaleResource.filterEmployee;
            RefreshList = new Command(RefreshListEvent);
            Filter_Click = new Command(Filter_ClickEvent);
            ShowHint_Click = new Command(ShowHint_ClickEvent);
            IsLoading = false;
            ShowFilterPanel = false;
            ShowHintPanel = false;
            StartDate = System.DateTime.Today;
            EndDate = DateTime.Today.AddDays(1);
            EmployeeFilterVisible = false;
            SearchWithDate = App.ApprovalSearchWithDate;
            if (SearchWithDate == true)
            {
                EndDate = App.ApprovalEndDate;
                StartDate = App.ApprovalStartDate;
            }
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
            if (!App.ApprovalRequest && !App.ApprovalSearchWithDate && App.ApprovalEmployeeId == "")
            {
                filterIcon = "DataFilledFiltericon.png";
            }
            else
            {
                filterIcon = "DataClearFiltersicon.png";
            }
            bindList();
        }

        /// <summary>
        /// Requests rows 1 to 20 into an empty list, or, with addData true, appends the next 20 to
        /// a copy of the current rows. For example, with 20 rows shown it asks for "21" to "40".
        /// The method returns at once because the work runs in Task.Run.
        /// </summary>
        public void bindList(bool addData = false, string startDate = "", string endDate = "")
        {
            List<AOTTeamApprovalForShow> temp = new List<AOTTeamApprovalForShow>();
            Color getColor;
            string time;
            string date = string.Empty;
            string empFullName = string.Empty;
            string leaveTypeName = string.Empty;
            string newRequest;
            string start = "1";
            string end = "20";
            string getIcon = string.Empty;
            ResponseObject responseTeamMember = new ResponseObject();
            List<ApprovalData> lstApprovalData = new List<ApprovalData>();
            ImageSource getEmpImage = null;
            // During pull-to-refresh the refresh indicator is the only busy display, so IsLoading
            // is left unset.
            if (!IsRefreshing)
            {
                IsLoading = true;
            }
            if (addData == true)
            {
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
            // With date search off, any dates the caller passed are discarded.
            if (!App.ApprovalSearchWithDate)
            {
                startDate = "";
                endDate = "";
            }
            Task.Run(async () =>
            {
                // Reloads the picture cache from storage each time, replacing the copy in memory.
                var getData = await App.GetPropertierDataAsync<List<EmployeePicture>>("APP_PROP_EMPLOYEE_PICTURE_KEY");
                _employeePictures = getData;
                // An empty ApprovalEmployeeId queries the manager's whole team; otherwise only
                // that employee's approvals are fetched.
                if (App.ApprovalEmployeeId == "")
                {
                    responseTeamMember = await MobileTA_API_Service.GetApprovals_by_ManagerId(App.ProfileData.employeeId,
                        start, end, "", "", startDate, endDate, "", "", "", "", "", newRequest, "yes");
                }
                else
                {
                    responseTeamMember = await MobileTA_API_Service.GetApprovals_by_EmployeeId(App.ApprovalEmployeeId,
                        start, end, "", "", startDate, endDate, "", "", "", "", "", newRequest, "yes");
                }

                // With no data, the flags are cleared from the background thread and the rows
                // already shown are left as they are.
                if ((List<ApprovalData>)(responseTeamMember.Data) == null)
                {
                    IsLoading = false;
                    IsRefreshing = false;
                    return;
                }
                else
                {
                    // Records the size of this page; the property raises no change event.
                    CheckCount = ((List<ApprovalData>)(responseTeamMember.Data)).Count;
                }

                lstApprovalData = ((List<ApprovalData>)(responseTeamMember.Data)).ToList();
                foreach (var en in lstApprovalData)
                {
                    bool setSaved = false;
                    getColor = new Color();
                    date = "";
                    time = "";
                    getEmpImage = Utility.ImageBase64toImageSource("", "profile_generic.png", false);
                    // Status becomes a colour. The first four statuses are compared with exact
                    // case and "allow" without case; any other status keeps the default Color
                    // value.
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
                    else if (en.proceedStatus.ToLower() == "allow")
                    {
                        getColor = Color.FromHex("20D4C5");
                    }
                    // A range appears only when toDate is present and formats to a different day
                    // than fromDate. Time does the same, but compares the raw fromTime and toTime
                    // strings.
                    date = Utility.ToDateFormat(en.fromDate);
                    if (!string.IsNullOrEmpty(en.toDate))
                    {
                        if (Utility.ToDateFormat(en.fromDate) != Utility.ToDateFormat(en.toDate))
                        {
                            date += " - " + Utility.ToDateFormat(en.toDate);
                        }
                    }
                    time = Utility.ToTimeFormat(en.fromTime, "HH:mm");
                    if (!string.IsNullOrEmpty(en.toTime))
                    {
                        if (en.fromTime != en.toTime)
                        {
                            time += " - " + Utility.ToTimeFormat(en.toTime, "HH:mm");
                        }
                    }
                    // The leave type text follows the profile language: a missing profile, a blank
                    // language or "en-US" selects the English text, and anything else selects the
                    // Thai text.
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

                    // setSaved records whether a cached picture was found, which is what
                    // LoadRemainingImage later uses to pick the rows to fetch.
                    if (_employeePictures != null && _employeePictures.Any(x => x.employeeId == en.employeeId))
                    {
                        var getPicture = _employeePictures.First(x => x.employeeId == en.employeeId).picture;
                        getEmpImage = Utility.ImageBase64toImageSource(getPicture, "profile_generic.png", false);
                        setSaved = true;
                    }
                    else
                    {
                        getEmpImage = Utility.ImageBase64toImageSource("", "profile_generic.png", false);
                        setSaved = false;
                    }

                    // The row's name follows App.Locale: a locale starting with "th" and a
                    // non-empty LocalFullName select that name, otherwise FullName.
                    var isThai = !string.IsNullOrEmpty(App.Locale) && App.Locale.StartsWith("th", StringComparison.CurrentCultureIgnoreCase);
                    temp.Add(new AOTTeamApprovalForShow()
                    {
                        getMemberFace = getEmpImage,
                        icon = getIcon,
                        employeeId = en.employeeId,
                        fullName = isThai && !string.IsNullOrEmpty(en.LocalFullName) ? en.LocalFullName : en.FullName,
                        date = date,
                        time = time,
                        fullTime = date + " " + time,
                        leaveTypeName = leaveTypeName,
                        proceedStatus = getColor,
                        en = en,
                        setImaged = setSaved
                    });
                }
                // The list is published only from here on, by LoadRemainingImage or UpdateImage.
                LoadRemainingImage(temp);
            });
        }

        /// <summary>
        /// Toggles the filter panel.
        /// </summary>
        private void Filter_ClickEvent()
        {
            this.ShowHintPanel = false;
            if (ShowFilterPanel == true)
            {
                this.ShowFilterPanel = false;
            }
            else
            {
                this.ShowFilterPanel = true;
            }
        }
        /// <summary>
        /// Mirror of Filter_ClickEvent: closes the filter panel, then flips the hint panel.
        /// </summary>
        private void ShowHint_ClickEvent()
        {
            this.ShowFilterPanel = false;
            if (ShowHintPanel == true)
            {
                this.ShowHintPanel = false;
            }
            else
            {
                this.ShowHintPanel = true;
            }
        }
        /// <summary>
        /// Refreshes the list event.
        /// </summary>
        private void RefreshListEvent()
        {
            if (!IsLoading)
            {
                IsRefreshing = true;
                isFilter = false;
                listApproval = new List<AOTTeamApprovalForShow>();
                bindList(false, "", "");
            }
            else
            {
                IsRefreshing = false;
            }
        }
        /// <summary>
        /// Set true by search and false by refresh; the property raises no change event.
        /// </summary>
        bool _isFilter;
        public bool isFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
            }
        }
        int _CheckCount;
        public int CheckCount
        {
            get { return _CheckCount; }
            set
            {
                _CheckCount = value;
            }
        }
        private string _GetStartDate;
        public string GetStartDate
        {
            get { return _GetStartDate; }
            set
            {
                _GetStartDate = value;
                OnPropertyChanged(nameof(GetStartDate));
            }
        }
        private string _GetEndDate;
        public string GetEndDate
        {
            get { return _GetEndDate; }
            set
            {
                _GetEndDate = value;
                OnPropertyChanged(nameof(GetEndDate));
            }
        }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private bool _IsEnableBtn;
        public bool IsEnableBtn
        {
            get { return _IsEnableBtn; }
            set
            {
                _IsEnableBtn = value;
                OnPropertyChanged(nameof(IsEnableBtn));
            }
        }
        public bool IsOnInitial
        {
            get { return _IsOnInitial; }
            set
            {
                _IsOnInitial = value;
                OnPropertyChanged(nameof(IsOnInitial));
            }
        }
        private bool _IsOnInitial;
        /// <summary>
        /// The setter also derives other state: IsEnableBtn is the inverse, IsBusy follows the
        /// value, and IsOnInitial is true only while loading with an empty list. A fresh search
        /// shows the initial indicator because its list was just cleared, whereas appending a page
        /// does not.
        /// </summary>
        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                _IsLoading = value;
                IsEnableBtn = !value;
                IsBusy = value;
                IsOnInitial = _IsLoading && (listApproval == null || listApproval.Count <= 0);
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        private bool _IsLoading;
        private string _EmployeeFilter;
        public string EmployeeFilter
        {
            get { return _EmployeeFilter; }
            set
            {
                _EmployeeFilter = value;
                OnPropertyChanged(nameof(EmployeeFilter));
            }
        }

        /// <summary>
        /// Row model. None of its auto-properties raise PropertyChanged, so picture changes reach
        /// the view through listApproval being replaced.
        /// </summary>
        public class AOTTeamApprovalForShow : INotifyPropertyChanged
        {
            public string employeeId { get; set; }
            public string fullName { get; set; }
            public string date { get; set; }
            public string time { get; set; }
            public string icon { get; set; }
            public string fullTime { get; set; }
            public string fullTimeTh { get; set; }
            public string leaveTypeName { get; set; }
            public Color proceedStatus { get; set; }
            /// <summary>
            /// The source ApprovalData, kept with the row.
            /// </summary>
            public ApprovalData en { get; set; }
            public ImageSource getMemberFace { get; set; }
            /// <summary>
            /// True once a cached picture has been applied; false rows are the ones
            /// LoadRemainingImage fetches.
            /// </summary>
            public bool setImaged { get; set; }
            public event PropertyChangedEventHandler PropertyChanged;

            protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChangedEventHandler changed = PropertyChanged;
                if (changed == null)
                    return;

                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Picture cache shared by bindList, which replaces it from storage, LoadRemainingImage,
        /// which merges and saves it, and UpdateImage, which reads it, across the background task
        /// and the main thread.
        /// </summary>
        List<EmployeePicture> _employeePictures = new List<EmployeePicture>();
    }
}
