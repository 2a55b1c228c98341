/*
 * Drives a team attendance page for one date: it loads attendance data for the signed-in leader's
 * team, keeps six status counters and a list of member rows, and lets the view switch between
 * status filters and shifts. In the mode selected by _newMode, LoadDataAsync fetches one team
 * summary per date and caches it in _cacheTeamAttendance. Setting SelectedShift then recomputes
 * the counters and rows locally, and so does setting CurrentFilter, so changing either needs no
 * network call. In the other mode each load calls two API endpoints with the filter passed as
 * query flags. Member thumbnails load lazily per employee into a dictionary that survives reloads,
 * and the view learns about navigation, filter toggling and load errors through three events.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Everything here is bound from the page. Setters that start work (SelectedDate,
    /// CurrentFilter, SelectedShift) are the real entry points, so the order in which they are
    /// assigned matters.
    /// </summary>
    public class MemberStatisticPageViewModel : BaseViewModel
    {
        #region MemberWorkingTimeBinding

        /// <summary>
        /// One row of the member list. Every setter raises a change notification, so a thumbnail
        /// that arrives after the row was built shows up on the existing row without rebuilding the
        /// list.
        /// </summary>
        public class MemberWorkingTimeBinding : BaseViewModel
        {
            #region Property
            //------ property ------
            private string _employeeId;
            private string _fullName;
            private string _position;
            private Color _statColor;
            private Color _statusBorderColor;
            /// <summary>
            /// Starts as white. Rows built by the non-_newMode path never set this or
            /// StatusBorderColor, so those rows keep the initial values.
            /// </summary>
            private Color _statusTextColor = Color.White;
            private string _stat;
            private string _intime;
            private string _outtime;
            private Color _inColor;
            private Color _outColor;
            private byte[] _picture;

            public string EmployeeId
            {
                get
                {
                    return _employeeId;
                }
                set
                {
                    _employeeId = value;
                    OnPropertyChanged(nameof(EmployeeId));
                }
            }
            public string FullName
            {
                get
                {
                    return _fullName;
                }
                set
                {
                    _fullName = value;
                    OnPropertyChanged(nameof(FullName));
                }
            }
            public string Position
            {
                get
                {
                    return _position;
                }
                set
                {
                    _position = value;
                    OnPropertyChanged(nameof(Position));
                }
            }
            public Color StatusColor
            {
                get
                {
                    return _statColor;
                }
                set
                {
                    _statColor = value;
                    OnPropertyChanged(nameof(StatusColor));
                }
            }
            public Color StatusBorderColor
            {
                get
                {
                    return _statusBorderColor;
                }
                set
                {
                    _statusBorderColor = value;
                    OnPropertyChanged(nameof(StatusBorderColor));
                }
            }
            public Color StatusTextColor
            {
                get
                {
                    return _statusTextColor;
                }
                set
                {
                    _statusTextColor = value;
                    OnPropertyChanged(nameof(StatusTextColor));
                }
            }
            public string Status
            {
                get
                {
                    return _stat;
                }
                set
                {
                    _stat = value;
                    OnPropertyChanged(nameof(Status));
                }
            }
            public string InTime
            {
                get
                {
                    return _intime;
                }
                set
                {
                    _intime = value;
                    OnPropertyChanged(nameof(InTime));
                }
            }
            public string OutTime
            {
                get
                {
                    return _outtime;
                }
                set
                {
                    _outtime = value;
                    OnPropertyChanged(nameof(OutTime));
                }
            }
            public Color InColor
            {
                get
                {
                    return _inColor;
                }
                set
                {
                    _inColor = value;
                    OnPropertyChanged(nameof(InColor));
                }
            }
            public Color OutColor
            {
                get
                {
                    return _outColor;
                }
                set
                {
                    _outColor = value;
                    OnPropertyChanged(nameof(OutColor));
                }
            }
            public byte[] Picture
            {
                get
                {
                    return _picture;
                }
                set
                {
                    _picture = value;
                    OnPropertyChanged(nameof(Picture));
                }
            }
            //------ property ------
            #endregion
        }

        #endregion

        #region MemberStatsticFilter

        /// <summary>
        /// Read only by FilterMemberWorkings; All applies no status filter there.
        /// </summary>
        public enum FilterType
        {
            All,
            Ontime,
            Late,
            Leave,
            Onsite,
            Absent
        }

        /// <summary>
        /// A status filter choice with its label and color. The static properties each build a
        /// fresh instance on every read, so two reads of the same filter are different objects. The
        /// _newMode path compares Type, and the other path compares Text against resource strings.
        /// </summary>
        public class MemberStatsticFilter : BaseViewModel
        {
            #region Property
            //------ property ------
            private Color _color;
            private string _text;
            
            /// <summary>
            /// Plain auto-property without notification; it is only set in the object initializers
            /// below.
            /// </summary>
            public FilterType Type { get; set; }
            public Color Color
            {
                get
                {
                    return _color;
                }
                set
                {
                    _color = value;
                    OnPropertyChanged(nameof(Color));
                }
            }
            public string Text
            {
                get
                {
                    return _text;
                }
                set
                {
                    _text = value;
                    OnPropertyChanged(nameof(Text));
                }
            }

            /// <summary>
            /// The "my team" choice maps to FilterType.All, meaning no status filter. It is also
            /// the initial value of CurrentFilter.
            /// </summary>
            public static MemberStatsticFilter Myteam 
            { 
                get 
                { 
                    // Color comes from Application.Current.Resources at the moment of the read, so
                    // the application resources must already be loaded when any of these
                    // properties is used.
                    return new MemberStatsticFilter 
                    { 
                        Type = FilterType.All,
                        Text = AppResource.MyTeam,
                        Color = (Color)Application.Current.Resources["pixelBlue"]
                    }; 
                } 
            }

            public static MemberStatsticFilter Ontime 
            { 
                get 
                { 
                    return new MemberStatsticFilter 
                    { 
                        Type = FilterType.Ontime,
                        Text = AppResource.OnTime,
                        Color = (Color)Application.Current.Resources["pixelGreen"]
                    }; 
                } 
            }

            public static MemberStatsticFilter Late 
            { 
                get 
                { 
                    return new MemberStatsticFilter 
                    { 
                        Type = FilterType.Late,
                        Text = AppResource.Late,
                        Color = (Color)Application.Current.Resources["pixelYellow"]
                    }; 
                } 
            }

            public static MemberStatsticFilter Leave 
            { 
                get 
                { 
                    return new MemberStatsticFilter 
                    { 
                        Type = FilterType.Leave,
                        Text = AppResource.Leave,
                        Color = (Color)Application.Current.Resources["pixelRed"]
                    }; 
                } 
            }

            public static MemberStatsticFilter Onsite 
            { 
                get 
                { 
                    return new MemberStatsticFilter 
                    { 
                        Type = FilterType.Onsite,
                        Text = AppResource.Onsite,
                        Color = (Color)Application.Current.Resources["pixelCyan"]
                    }; 
                } 
            }

            public static MemberStatsticFilter Absent 
            { 
                get 
                { 
                    return new MemberStatsticFilter 
                    { 
                        Type = FilterType.Absent,
                        Text = AppResource.Absent,
                        Color = (Color)Application.Current.Resources["pixelGray"]
                    }; 
                } 
            }
            //------ property ------
            #endregion
        }

        #endregion

        #region LoadData
        /// <summary>
        /// Acts as the busy gate: SelectedDate, CurrentFilter and all three commands check it
        /// before starting work.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        private DateTime _selectedDate;
        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                // A date change starts a reload unless one is already running. In that case the
                // running load starts another one for the new date when it finishes.
                _selectedDate = value;
                // LoadDataAsync sets IsLoading by posting to the main thread, so the flag becomes
                // true only when that posted action runs, not before this setter returns.
                if (!IsLoading)
                    LoadDataAsync();
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        /// <summary>
        /// Runs one load for the current date. It snapshots the date, awaits the API, then on the
        /// main thread clears IsLoading and checks whether the date moved during the wait. If it
        /// did, the results are dropped and a fresh load starts; otherwise they are applied. In
        /// _newMode it only fills the cache and the shift list; the counters and rows come from the
        /// SelectedShift setter it triggers.
        /// </summary>
        private async void LoadDataAsync()
        {
            Device.BeginInvokeOnMainThread(() => IsLoading = true);
            // Snapshot compared with SelectedDate after the await to detect results that belong to
            // a date the user has already left.
            DateTime loadDate = SelectedDate.Date;

            if (_newMode)
            {
                // Copies only the shift key (ShiftId, IsDailyShift) before awaiting, because
                // assigning SelectedShift below overwrites _lastSelectedShift. Example: if weekly
                // shift 7 was selected, the rebuilt list is searched for (7, weekly) and that
                // entry is reselected.
                ShiftSelectionBinding lastSelection = _lastSelectedShift == null ? null : new ShiftSelectionBinding { ShiftId = _lastSelectedShift.ShiftId, IsDailyShift = _lastSelectedShift.IsDailyShift };
                 // Fetches the whole team's summary for the date with no filter arguments; status
                 // and shift filtering happen locally afterwards.
                 SingleResultDTO<TeamAttendanceStatusSummaryViewDTO> teamAttendanceResult = await APIv4.GetWorkingTimeTeamAttendance(SelectedDate.Date, null, null, null);
                // The list always starts with an "All" entry with ShiftId 0, which UpdateStatCount
                // and FilterMemberWorkings treat as "no shift filter".
                var tempShifts = new ObservableCollection<ShiftSelectionBinding>() { new ShiftSelectionBinding() { ShiftId = 0, DisplayName = AppResource.All } };
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    // Stale result: IsLoading is cleared just above so the restarted load can run,
                    // and nothing from this response is applied.
                    if (SelectedDate.Date != loadDate)
                    {
                        LoadDataAsync();
                        return;
                    }
                    if (teamAttendanceResult.IsSuccess)
                    {
                        // Replaces the cache; later filter and shift changes read from it until
                        // the next load.
                        _cacheTeamAttendance = teamAttendanceResult.ResultData;
                        if (_cacheTeamAttendance.shiftSelection != null && _cacheTeamAttendance.shiftSelection.Count() > 0)
                        {
                            foreach (AttendanceShiftSelectionViewDTO item in _cacheTeamAttendance.shiftSelection)
                            {
                                // Label format is "[" + daily or weekly text + "*" when default +
                                // "] " + name; for example a default daily shift named Morning
                                // becomes "[<Daily text>*] Morning".
                                tempShifts.Add(new ShiftSelectionBinding { ShiftId = item.shiftId, IsDailyShift = item.isDailyShift, IsDefault = item.isDefault, Name = item.shiftName, DisplayName = $"[{(item.isDailyShift? AppResource.Daily: AppResource.Weekly)}{(item.isDefault ? "*" : "")}] {item.shiftName}" });
                            }
                        }
                        // Shifts is assigned before SelectedShift so the picker already holds the
                        // new items when the selection changes. The SelectedShift setter then
                        // recomputes counters and rows from the new cache.
                        Shifts = tempShifts;
                        if (lastSelection != null)
                        {
                            // A shift is identified by the pair of ShiftId and IsDailyShift;
                            // ShiftId alone is never used for matching.
                            if (Shifts != null && Shifts.Count() > 0 && Shifts.Any(x => x.IsDailyShift == lastSelection.IsDailyShift && x.ShiftId == lastSelection.ShiftId))
                            {
                                SelectedShift = Shifts.First(x => x.IsDailyShift == lastSelection.IsDailyShift && x.ShiftId == lastSelection.ShiftId);
                            }
                            else
                            {
                                // Falls back to the first entry, which is always the "All" entry
                                // built above.
                                SelectedShift = Shifts?.FirstOrDefault();
                            }
                        }
                        else
                        {
                            SelectedShift = Shifts?.FirstOrDefault();
                        }
                    }
                    else
                    {
                        // On failure the cache is cleared and Shifts and SelectedShift are left as
                        // they were. UpdateStatCount and FilterMemberWorkings do nothing while the
                        // cache is null, so the previous counters and rows stay on screen until a
                        // later load succeeds.
                        _cacheTeamAttendance = null;
                        Error?.Invoke(this, teamAttendanceResult.ResultMessage);
                    }
                });
            }
            else
            {
                // Non-_newMode path: the statistics call and the member list call are awaited one
                // after the other, and both use the leader id from the user profile.
                SingleResultDTO<OrganizationStatisticsViewDTO> statsResult = await APIv4.GetOrganizationStatistic(SelectedDate.Date, App.UserProfile.employeeId, "0,1,2,3,4,5,6", true);
                SingleResultListDTO<EmployeeWorkingTimeStatusView> workingTimeResult = await APIv4.GetWorkingTimeMembers(
                    date: (SelectedDate.Date == DateTime.Now.Date) ? (DateTime?)null : SelectedDate.Date,
                    leaderId: App.UserProfile.employeeId,
                    ontime: CurrentFilter.Text == AppResource.OnTime ? (bool?)true : null,
                    late: CurrentFilter.Text == AppResource.Late ? (bool?)true : null,
                    leave: CurrentFilter.Text == AppResource.Leave ? (bool?)true : null,
                    onsite: CurrentFilter.Text == AppResource.Onsite ? (bool?)true : null,
                    absent: CurrentFilter.Text == AppResource.Absent ? (bool?)true : null,
                    dayOff: null);

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    if (SelectedDate.Date != loadDate)
                    {
                        LoadDataAsync();
                        return;
                    }

                    // Maps statistic codes 0, 1, 2, 4, 5 and 6 to the counters; any other code is
                    // ignored. A code missing from the response leaves its counter at the previous
                    // value rather than zero.
                    if (statsResult.IsSuccess)
                    {
                        if (statsResult.ResultData != null)
                        {
                            if (statsResult.ResultData.statistics.Any(x => x.code == 0))
                                TeamCount = statsResult.ResultData.statistics.First(x => x.code == 0).value;
                            if (statsResult.ResultData.statistics.Any(x => x.code == 1))
                                OntimeCount = statsResult.ResultData.statistics.First(x => x.code == 1).value;
                            if (statsResult.ResultData.statistics.Any(x => x.code == 2))
                                LateCount = statsResult.ResultData.statistics.First(x => x.code == 2).value;
                            if (statsResult.ResultData.statistics.Any(x => x.code == 4))
                                OnsiteCount = statsResult.ResultData.statistics.First(x => x.code == 4).value;
                            if (statsResult.ResultData.statistics.Any(x => x.code == 5))
                                LeaveCount = statsResult.ResultData.statistics.First(x => x.code == 5).value;
                            if (statsResult.ResultData.statistics.Any(x => x.code == 6))
                                AbsentCount = statsResult.ResultData.statistics.First(x => x.code == 6).value;
                        }
                    }

                    //------ get working time ------
                    if (workingTimeResult.IsSuccess)
                    {
                        List<EmployeeWorkingTimeStatusView> teams = workingTimeResult.ResultDatas;
                        if (teams != null && teams.Count > 0)
                        {
                            // Rows reuse thumbnails already held in _cachePicture, so a reload
                            // shows known pictures at once. The time and status colors follow the
                            // rules below: red in-time when lateMinutes is above 0, red out-time
                            // when earlyMinutes is above 0, and a green status for "IN", cyan for
                            // "SITE", red otherwise.
                            MemberWorkingTimes = new ObservableCollection<MemberWorkingTimeBinding>(teams.Select(x => new MemberWorkingTimeBinding
                            {
                                EmployeeId = x.employeeId,
                                FullName = Utility.FormatAndLocalizeEmployeeName(x.fullName, x.localFullName, App.GetLang()),
                                Position = x.position,
                                Picture = (_cachePicture != null && _cachePicture.ContainsKey(x.employeeId)) ? _cachePicture[x.employeeId] : null,
                                InTime = (x.inTime == null) ? string.Empty : x.inTime.Value.ToString("HH:mm"),
                                OutTime = (x.outTime == null) ? string.Empty : x.outTime.Value.ToString("HH:mm"),
                                Status = x.status,
                                InColor = x.lateMinutes > 0 ? (Color)Application.Current.Resources["pixelRed"] : Color.Black,
                                OutColor = x.earlyMinutes > 0 ? (Color)Application.Current.Resources["pixelRed"] : Color.Black,
                                StatusColor = x.status == "IN" ? (Color)Application.Current.Resources["pixelGreen"] : x.status == "SITE" ? (Color)Application.Current.Resources["pixelCyan"] : (Color)Application.Current.Resources["pixelRed"]
                            }));
                        }
                        else
                        {
                            // An empty or missing member list gives an empty collection rather
                            // than null, so the bound list clears.
                            MemberWorkingTimes = new ObservableCollection<MemberWorkingTimeBinding>();
                        }
                    }
                    else
                    {
                        // A failed member call also clears the list, and no Error event is raised
                        // on this path.
                        MemberWorkingTimes = new ObservableCollection<MemberWorkingTimeBinding>();
                    }
                });
            }
        }


        #endregion

        #region Filter
        /// <summary>
        /// Starts true, which matches the initial "fas-list-ul" icon set in _filterIcon.
        /// </summary>
        private bool _showFilter = true;
        public bool ShowFilter
        {
            get
            {
                return _showFilter;
            }
            set
            {
                _showFilter = value;
                OnPropertyChanged(nameof(ShowFilter));
            }
        }
        private MemberStatsticFilter _currentFilter = MemberStatsticFilter.Myteam;
        public MemberStatsticFilter CurrentFilter
        {
            get
            {
                return _currentFilter;
            }
            set
            {
                _currentFilter = value;
                // While a load runs, the new filter is stored without refreshing. In _newMode it
                // still takes effect, because the load finishes by setting SelectedShift, which
                // runs FilterMemberWorkings with the stored _currentFilter.
                if (!IsLoading)
                {
                    if (_newMode)
                    {
                        // _newMode re-filters the cached rows only; the counters are not
                        // recomputed because they depend on the shift, not on the status filter.
                        FilterMemberWorkings();
                    }
                    else
                    {
                        LoadDataAsync();
                    }
                }
                OnPropertyChanged(nameof(CurrentFilter));
            }
        }
        /// <summary>
        /// A new Command is built on every read. The toggle is ignored while loading, and
        /// FilterToggled passes the new ShowFilter value so the view can change its layout.
        /// </summary>
        public ICommand FilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        ShowFilter = !ShowFilter;
                        FilterIcon = ShowFilter ? "fas-list-ul" : "fas-th-large";
                        FilterToggled?.Invoke(this, ShowFilter);
                    }
                });
            }
        }
        private string _filterIcon = "fas-list-ul";
        public string FilterIcon
        {
            get
            {
                return _filterIcon;
            }
            set
            {
                _filterIcon = value;
                OnPropertyChanged(nameof(FilterIcon));
            }
        }
        /// <summary>
        /// The parameter is matched case-insensitively against six names, and any other string is
        /// ignored. Each case assigns a freshly built filter, so choosing the current filter again
        /// still runs the CurrentFilter setter and refreshes.
        /// </summary>
        public ICommand FilterCommand
        {
            get
            {
                return new Command<string>(filter =>
                {
                    if (!IsLoading)
                    {
                        switch (filter.ToLower())
                        {
                            case "myteam":
                                CurrentFilter = MemberStatsticFilter.Myteam;
                                break;
                            case "ontime":
                                CurrentFilter = MemberStatsticFilter.Ontime;
                                break;
                            case "late":
                                CurrentFilter = MemberStatsticFilter.Late;
                                break;
                            case "leave":
                                CurrentFilter = MemberStatsticFilter.Leave;
                                break;
                            case "onsite":
                                CurrentFilter = MemberStatsticFilter.Onsite;
                                break;
                            case "absent":
                                CurrentFilter = MemberStatsticFilter.Absent;
                                break;
                        }
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Maps employee id to its latest thumbnail bytes. It is filled by GetLastedAsync and
        /// outlives list rebuilds, so new rows can take their picture from here.
        /// </summary>
        private Dictionary<string, byte[]> _cachePicture = new Dictionary<string, byte[]>();
        /// <summary>
        /// Ids whose picture request has been started. Access goes through a lock on this list, so
        /// checking and adding an id happen as one step.
        /// </summary>
        private List<string> _loadedEmployeeId = new List<string>();

        /// <summary>
        /// Starts picture loading for an employee once: the local cached copy and the latest
        /// thumbnail are both requested. Neither call is awaited, so they can finish in either
        /// order, and whichever posts its update last sets the row's Picture.
        /// </summary>
        public void LoadEmployeePicture(string employeeId)
        {
            if(NeedRequestEmployeePic(employeeId))
            {
                SetFromCacheAsync(employeeId);
                GetLastedAsync(employeeId);
            }
        }

        /// <summary>
        /// Returns true only for the first request per id and records that id; later calls return
        /// false until RemoveLoadedEmployeePic clears it.
        /// </summary>
        private bool NeedRequestEmployeePic(string employeeId)
        {
            lock (_loadedEmployeeId)
            {
                if (_loadedEmployeeId.Contains(employeeId))
                {
                    return false;
                }
                else
                {
                    _loadedEmployeeId.Add(employeeId);
                    return true;
                }
            }
        }

        /// <summary>
        /// Undoes the mark so a later LoadEmployeePicture call can retry the id after a failed
        /// fetch.
        /// </summary>
        private void RemoveLoadedEmployeePic(string employeeId)
        {
            lock (_loadedEmployeeId)
            {
                if (_loadedEmployeeId.Contains(employeeId))
                {
                    _loadedEmployeeId.Remove(employeeId);
                }
            }
        }

        /// <summary>
        /// On success it updates the matching row and the _cachePicture entry together on the main
        /// thread. If no current row has that id, for example because a filter hides it, neither is
        /// updated, but the id stays marked as loaded. On failure the mark is removed so the
        /// picture can be requested again.
        /// </summary>
        public async void GetLastedAsync(string employeeId)
        {
            var thumbnial = await EmployeePictureServices.GetLastUpdatedThumbnailAsync(employeeId);
            if (thumbnial.IsSuccess)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MemberWorkingTimeBinding item = MemberWorkingTimes.FirstOrDefault(x => x.EmployeeId == employeeId);
                    if (item != null)
                    {
                        item.Picture = thumbnial.Picture;
                        if (_cachePicture.ContainsKey(employeeId))
                        {
                            _cachePicture[employeeId] = thumbnial.Picture;
                        }
                        else
                        {
                            _cachePicture.Add(employeeId, thumbnial.Picture);
                        }
                    }
                });
            }
            else
            {
                RemoveLoadedEmployeePic(employeeId);
            }
        }

        /// <summary>
        /// Reads the locally cached picture and shows it on the matching row if one is found. It
        /// never writes _cachePicture, which only holds thumbnails fetched by GetLastedAsync.
        /// </summary>
        public async void SetFromCacheAsync(string employeeId)
        {
            EmployeePictureCacheDTO employeePicture = await EmployeePictureServices.GetEmployeePictureCacheAsync(employeeId);
            if (employeePicture != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MemberWorkingTimeBinding item = MemberWorkingTimes.FirstOrDefault(x => x.EmployeeId == employeeId);
                    if (item != null)
                    {
                        item.Picture = employeePicture.Thumbnail;
                    }
                });
            }
        }

        #region Counter
        /// <summary>
        /// The six counters below are set either from the server statistics or by UpdateStatCount
        /// from the cache.
        /// </summary>
        private int _teamCount;
        public int TeamCount
        {
            get
            {
                return _teamCount;
            }
            set
            {
                _teamCount = value;
                OnPropertyChanged(nameof(TeamCount));
            }
        }
        private int _ontimeCount;
        public int OntimeCount
        {
            get
            {
                return _ontimeCount;
            }
            set
            {
                _ontimeCount = value;
                OnPropertyChanged(nameof(OntimeCount));
            }
        }
        private int _lateCount;
        public int LateCount
        {
            get
            {
                return _lateCount;
            }
            set
            {
                _lateCount = value;
                OnPropertyChanged(nameof(LateCount));
            }
        }
        private int _leaveCount;
        public int LeaveCount
        {
            get
            {
                return _leaveCount;
            }
            set
            {
                _leaveCount = value;
                OnPropertyChanged(nameof(LeaveCount));
            }
        }
        private int _onsiteCount;
        public int OnsiteCount
        {
            get
            {
                return _onsiteCount;
            }
            set
            {
                _onsiteCount = value;
                OnPropertyChanged(nameof(OnsiteCount));
            }
        }
        private int _absentCount;
        public int AbsentCount
        {
            get
            {
                return _absentCount;
            }
            set
            {
                _absentCount = value;
                OnPropertyChanged(nameof(AbsentCount));
            }
        }
        #endregion

        /// <summary>
        /// Always replaced with a new collection rather than changed in place, so each rebuild
        /// reaches the view as a single property change.
        /// </summary>
        private ObservableCollection<MemberWorkingTimeBinding> _memberWorkingTimes;
        public ObservableCollection<MemberWorkingTimeBinding> MemberWorkingTimes
        {
            get
            {
                return _memberWorkingTimes;
            }
            set
            {
                _memberWorkingTimes = value;
                OnPropertyChanged(nameof(MemberWorkingTimes));
            }
        }

        /// <summary>
        /// Ignored while loading or for a null row. Tapping your own row opens the calendar for the
        /// selected date only. Tapping another member passes that row as well. The page is handed
        /// to the view through Navigated rather than pushed here.
        /// </summary>
        public ICommand RowTappedCommand
        {
            get
            {
                return new Command<MemberWorkingTimeBinding>(dto =>
                {
                    if (!IsLoading && dto != null)
                    {
                        if (dto.EmployeeId == App.UserProfile.employeeId)
                        {
                            Navigated?.Invoke(this, new Views.Calendar2Page(SelectedDate));
                        }
                        else
                        {
                            Navigated?.Invoke(this, new Views.Calendar2Page(dto, SelectedDate));
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Set to true by this initializer and by both constructors; it chooses the cached, locally
        /// filtered load path.
        /// </summary>
        private bool _newMode = true;

        private bool _showShiftPicker;
        public bool ShowShiftPicker
        {
            get
            {
                return _showShiftPicker;
            }
            set
            {
                _showShiftPicker = value;
                OnPropertyChanged(nameof(ShowShiftPicker));
            }
        }

        private ObservableCollection<ShiftSelectionBinding> _shifts;
        public ObservableCollection<ShiftSelectionBinding> Shifts
        {
            get
            {
                return _shifts;
            }
            set
            {
                _shifts = value;
                OnPropertyChanged(nameof(Shifts));
            }
        }

        #region ShiftSelectionBinding
        /// <summary>
        /// Plain picker item without change notification. ShiftId 0 marks the "All" entry, and
        /// DisplayName is the text shown in the picker.
        /// </summary>
        public class ShiftSelectionBinding
        {
            //------ property ------
            public int ShiftId { get; set; }
            public string Name { get; set; }
            public bool IsDailyShift { get; set; }
            public bool IsDefault { get; set; }
            public string DisplayName { get; set; }
            //------ property ------
        }
        #endregion

        private ShiftSelectionBinding _selectedShift;
        public ShiftSelectionBinding SelectedShift
        {
            get
            {
                return _selectedShift;
            }
            set
            {
                _selectedShift = value;
                if (_newMode)
                {
                    // Remembers just the shift key for the next load to reselect. A null selection
                    // stores null, which makes the next load fall back to the "All" entry.
                    _lastSelectedShift = _selectedShift == null ? null : new ShiftSelectionBinding { ShiftId = _selectedShift.ShiftId, IsDailyShift = _selectedShift.IsDailyShift };
                    // Counters are recomputed for the new shift before the rows are rebuilt; both
                    // read the same cache.
                    UpdateStatCount();
                    FilterMemberWorkings();
                }
                OnPropertyChanged(nameof(SelectedShift));
            }
        }

        /// <summary>
        /// Taken from the user's mobile settings, or forced true by the shift constructor; it is
        /// only copied into ShowShiftPicker.
        /// </summary>
        private bool _enableSelectedShift = false;

        /// <summary>
        /// Defaults to the "All" entry key so the first load selects it.
        /// </summary>
        private ShiftSelectionBinding _lastSelectedShift = new ShiftSelectionBinding { ShiftId = 0 };
        /// <summary>
        /// The last successful _newMode response; it is null before the first load and after a
        /// failed one.
        /// </summary>
        private TeamAttendanceStatusSummaryViewDTO _cacheTeamAttendance;

        /// <summary>
        /// SelectedDate is assigned last because its setter starts the first load, which reads
        /// _newMode and _lastSelectedShift.
        /// </summary>
        public MemberStatisticPageViewModel()
        {
            _newMode = true;
            _enableSelectedShift = App.UserProfile.mobileSettings.enableAttendanceNoti;
            ShowShiftPicker = _enableSelectedShift;
            SelectedDate = DateTime.Now.Date;
        }

        /// <summary>
        /// Opens the page preselected on a given shift. _lastSelectedShift is set before
        /// SelectedDate so the first load reselects that shift, or falls back to "All" if the
        /// date's list lacks it.
        /// </summary>
        public MemberStatisticPageViewModel(int shiftId, bool isDailyShift)
        {
            _newMode = true;
            _enableSelectedShift = true;
            _lastSelectedShift = new ShiftSelectionBinding { ShiftId = shiftId, IsDailyShift = isDailyShift };
            ShowShiftPicker = _enableSelectedShift;
            SelectedDate = DateTime.Now.Date;
        }

        /// <summary>
        /// Counts cached attendances for the selected shift, or all of them when ShiftId is 0. Each
        /// flag is counted on its own, so the counts need not add up to TeamCount. Example: four
        /// rows with two on time, one late and one absent give Team 4, Ontime 2, Late 1, Absent 1.
        /// With a null cache the counters keep their old values.
        /// </summary>
        private void UpdateStatCount()
        {
            if (_cacheTeamAttendance != null)
            {
                if (_cacheTeamAttendance.attendances != null && _cacheTeamAttendance.attendances.Count() > 0)
                {
                    IEnumerable<AttendanceStatusViewDTO> filtered = _cacheTeamAttendance.attendances;
                    if (_selectedShift != null && _selectedShift.ShiftId != 0)
                    {
                        filtered = filtered.Where(x => x.shiftId == _selectedShift.ShiftId && x.isDailyShift == _selectedShift.IsDailyShift);
                    }
                    if (filtered != null && filtered.Count() > 0)
                    {
                        TeamCount = filtered.Count();
                        // The Any check gives the same result as a plain count, which is 0 when no
                        // row has the flag.
                        OntimeCount = filtered.Any(x => x.isOntime) ? filtered.Where(x => x.isOntime).Count() : 0;
                        LateCount = filtered.Any(x => x.isLate) ? filtered.Where(x => x.isLate).Count() : 0;
                        LeaveCount = filtered.Any(x => x.isLeave) ? filtered.Where(x => x.isLeave).Count() : 0;
                        OnsiteCount = filtered.Any(x => x.isOnsite) ? filtered.Where(x => x.isOnsite).Count() : 0;
                        AbsentCount = filtered.Any(x => x.isAbsent) ? filtered.Where(x => x.isAbsent).Count() : 0;
                    }
                    else
                    {
                        // A shift with no matching rows zeroes every counter.
                        TeamCount = 0;
                        OntimeCount = 0;
                        LateCount = 0;
                        LeaveCount = 0;
                        OnsiteCount = 0;
                        AbsentCount = 0;
                    }
                }
                else
                {
                    TeamCount = 0;
                    OntimeCount = 0;
                    LateCount = 0;
                    LeaveCount = 0;
                    OnsiteCount = 0;
                    AbsentCount = 0;
                }
            }
        }

        /// <summary>
        /// Rebuilds the row list from the cache: the status filter is applied first, then the shift
        /// filter. A null cache leaves the current list unchanged, and a non-null cache with
        /// nothing left after filtering gives an empty list.
        /// </summary>
        private void FilterMemberWorkings()
        {
            if (_cacheTeamAttendance != null)
            {
                if (_cacheTeamAttendance.attendances != null && _cacheTeamAttendance.attendances.Count() > 0)
                {
                    IEnumerable<AttendanceStatusViewDTO> filtered = _cacheTeamAttendance.attendances;
                    // Uses the filter's Type, whereas the non-_newMode path compares Text.
                    switch (_currentFilter.Type)
                    {
                        case FilterType.Ontime:
                            filtered = filtered.Where(x => x.isOntime);
                            break;
                        case FilterType.Late:
                            filtered = filtered.Where(x => x.isLate);
                            break;
                        case FilterType.Leave:
                            filtered = filtered.Where(x => x.isLeave);
                            break;
                        case FilterType.Onsite:
                            filtered = filtered.Where(x => x.isOnsite);
                            break;
                        case FilterType.Absent:
                            filtered = filtered.Where(x => x.isAbsent);
                            break;
                        case FilterType.All:
                            // nothing to do
                            break;
                    }
                    if (_selectedShift != null && _selectedShift.ShiftId != 0)
                    {
                        filtered = filtered.Where(x => x.shiftId == _selectedShift.ShiftId && x.isDailyShift == _selectedShift.IsDailyShift);
                    }
                    if (filtered != null && filtered.Count() > 0)
                    {
                        MemberWorkingTimes = new ObservableCollection<MemberWorkingTimeBinding>(filtered.Select(x => new MemberWorkingTimeBinding
                        {
                            EmployeeId = x.employeeId,
                            FullName = Utility.FormatAndLocalizeEmployeeName(x.fullName, x.localFullName, App.GetLang()),
                            Position = x.position,
                            Picture = (_cachePicture != null && _cachePicture.ContainsKey(x.employeeId)) ? _cachePicture[x.employeeId] : null,
                            InTime = (x.inTime == null) ? string.Empty : x.inTime.Value.ToString("HH:mm"),
                            OutTime = (x.outTime == null) ? string.Empty : x.outTime.Value.ToString("HH:mm"),
                            Status = x.status,
                            InColor = x.lateMinutes > 0 ? (Color)Application.Current.Resources["pixelRed"] : Color.Black,
                            OutColor = x.earlyMinutes > 0 ? (Color)Application.Current.Resources["pixelRed"] : Color.Black,
                            StatusColor = x.status == "IN" ? (Color)Application.Current.Resources["pixelGreen"] : x.status == "SITE" ? (x.isSubmit ? Color.White : (Color)Application.Current.Resources["pixelCyan"]) : x.status == "LV" ? (!x.isSubmit ? (Color)Application.Current.Resources["pixelRed"] : Color.White) : (Color)Application.Current.Resources["pixelRed"],
                            StatusBorderColor = x.status == "IN" ? (Color)Application.Current.Resources["pixelGreen"] : x.status == "SITE" ? (Color)Application.Current.Resources["pixelCyan"] : x.status == "LV" ? (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelRed"],
                            StatusTextColor = x.status == "SITE" ? ((x.isSubmit) ? (Color)Application.Current.Resources["pixelCyan"] : Color.White) : ((x.status == "LV") ? ((x.isSubmit) ? (Color)Application.Current.Resources["pixelRed"] : Color.White) : Color.White)
                        }));
                    }
                    else
                    {
                        MemberWorkingTimes = new ObservableCollection<MemberWorkingTimeBinding>();
                    }
                }
                else
                {
                    MemberWorkingTimes = new ObservableCollection<MemberWorkingTimeBinding>();
                }
            }
        }

        /// <summary>
        /// Carries a newly built calendar page for the view to push.
        /// </summary>
        public event EventHandler<Page> Navigated;
        /// <summary>
        /// Carries the new ShowFilter value after a toggle.
        /// </summary>
        public event EventHandler<bool> FilterToggled;
        /// <summary>
        /// Raised only when a _newMode load fails, with the server's result message.
        /// </summary>
        public event EventHandler<string> Error;
    }
}
