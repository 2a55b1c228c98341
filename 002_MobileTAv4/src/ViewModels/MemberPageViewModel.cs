/*
 * Loads a paged list of employees from the API and wraps each one in a bindable row object whose
 * thumbnail can be filled in later. Manager mode asks for the signed-in user's members, and
 * AdminHR mode runs a filtered employee query; any other mode only raises a no-access warning. The
 * first page replaces the list, later pages are appended when the view reports that the last row
 * was reached, and InitialMember resets the paging state before reloading. Pictures are fetched
 * per employee from the cache and from the service. Row commands do no navigation themselves: they
 * raise events that the view must handle.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// One bindable list row built from an API employee record, plus a thumbnail that is supplied
    /// after the row already exists.
    /// </summary>
    public class MembersWithPictureViewDTO : BaseViewModel
    {
        public string fullName { get; set; }
        public string employeeId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string position { get; set; }

        public List<EmployeeOrganizationDetail> organizations { get; set; }
        /// <summary>
        /// Stays null until the cache or the service returns a picture for this employee.
        /// </summary>
        private byte[] _thumbnail;
        public byte[] thumbnail
        {
            get
            {
                return this._thumbnail;
            }
            set
            {
                // The change notification is what updates an already-rendered row when its picture
                // arrives late.
                this._thumbnail = value;
                OnPropertyChanged("thumbnail");
            }
        }

        public MembersWithPictureViewDTO(EmployeeMinimumViewDTO employeeMinimumViewDTO)
        {
            // The display name is built from both the plain and the local name parts for the
            // current app language; the raw first and last names are kept alongside it.
            fullName = Utility.FormatAndLocalizeEmployeeName(employeeMinimumViewDTO.firstName, employeeMinimumViewDTO.lastName, employeeMinimumViewDTO.localfirstname, employeeMinimumViewDTO.locallastname, App.GetLang());
            firstName = employeeMinimumViewDTO.firstName;
            lastName = employeeMinimumViewDTO.lastName;
            employeeId = employeeMinimumViewDTO.employeeId;
            position = employeeMinimumViewDTO.position;
            organizations = employeeMinimumViewDTO.organizations;
        }
    }
    public class MemberPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Employee ids whose picture request has started, so that scrolling the same row back into
        /// view does not request it again.
        /// </summary>
        private List<string> _loadedEmployeeId = new List<string>();


        public MemberPageViewModel(FlowAccessMode flowAccessMode)
        {
            _flowAccessMode = flowAccessMode;
            // The page title and the data source both follow the access mode passed in here.
            PageTitle = flowAccessMode == FlowAccessMode.Manager ? AppResource.Members : AppResource.EmployeeInOut;

            // Loading starts as soon as the view model is built. ListAllMembers is still null at
            // that point, which LoadMemberAsync handles as a first page.
            LoadMemberAsync();
        }

        #region Commands

        /// <summary>
        /// Each get returns a new Command. Toggling is ignored while a load is running.
        /// </summary>
        public ICommand FilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                        ShowFilter = !ShowFilter;
                });
            }
        }
        public ICommand SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Only this command copies FilterText into _filter, which is the value the
                    // AdminHR query reads. Manager mode reads FilterText directly.
                    this._filter = FilterText;
                    InitialMember();


                });
            }
        }
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        // The pull-to-refresh indicator is cleared at once, and IsLoading drives
                        // the progress display from here on. A refresh requested during a load is
                        // dropped.
                        IsRefreshing = false;
                        InitialMember();
                    }
                });
            }
        }
        public ICommand RowTappedCommand
        {
            get
            {
                return new Command((object param) =>
                {
                    MembersWithPictureViewDTO item = param as MembersWithPictureViewDTO;
                    if (item != null)
                    {
                        RowTapped?.Invoke(this, item);
                    }
                });
            }
        }
        public ICommand RowMenuTappedCommand
        {
            get
            {
                return new Command((object param) =>
                {
                    MembersWithPictureViewDTO item = param as MembersWithPictureViewDTO;
                    if (item != null)
                    {
                        // The tapped row is kept in MemberParam so that the menu actions that
                        // follow know which member they act on.
                        MemberParam = item;
                        ToggledMenu?.Invoke(this, new ToggleMenuEventArgs(true, true));
                    }
                });
            }
        }
        public ICommand ViewCommand
        {
            get
            {
                return new Command((object param) =>
                {
                    MembersWithPictureViewDTO item = param as MembersWithPictureViewDTO;
                    if (item != null)
                    {
                        MemberParam = item;
                        // Closes the row menu before navigating. The page is only built here; the
                        // Navigated handler in the view has to push it.
                        ToggledMenu?.Invoke(this, new ToggleMenuEventArgs(false,false));
                        var page = new EmployeeDetailPage2(MemberParam.employeeId, false);
                        Navigated?.Invoke(this, page);
                    }
                });
            }
        }
        public ICommand CalendarCommand
        {
            get
            {
                return new Command((object param) =>
                {
                    MembersWithPictureViewDTO item = param as MembersWithPictureViewDTO;
                    if (item != null)
                    {
                        MemberParam = item;
                        ToggledMenu?.Invoke(this, new ToggleMenuEventArgs(false, false));
                        // The whole row object and the access mode go to the calendar page, not
                        // only the employee id.
                        var page = new Calendar2Page(MemberParam,_flowAccessMode);
                        Navigated?.Invoke(this, page);
                    }
                });
            }
        }
        #endregion

        #region Variable

        private string _pageTitle;
        private bool _IsLoading;
        private bool _isBlock;
        private bool _IsFillter;
        private string _filterText;
        /// <summary>
        /// The last row that already advanced _pageIndex. A repeated report for the same row loads
        /// that page again instead of skipping ahead.
        /// </summary>
        private MembersWithPictureViewDTO _lastCheck;
        private ObservableCollection<MembersWithPictureViewDTO> _listAllEmployee;

        private bool _isRefreshing;
        private bool _showFilter;
        private MembersWithPictureViewDTO _memberParam;
        private string _filter;
        private FlowAccessMode _flowAccessMode;
        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                _pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }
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

        public bool IsBlock
        {
            get
            {
                return _isBlock;
            }
            set
            {
                _isBlock = value;
                OnPropertyChanged("IsBlock");
            }
        }
        public bool IsFillter
        {
            get
            {
                return _IsFillter;
            }
            set
            {
                _IsFillter = value;
                OnPropertyChanged("IsFillter");
            }
        }

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                _filterText = value;
                OnPropertyChanged("FilterText");
            }
        }
        /// <summary>
        /// Called by the view as rows appear. It acts only when the row is the current last item.
        /// For example, with 20 rows loaded from page 1, reaching row 20 sets _pageIndex to 2 and
        /// loads page 2. Reaching row 20 again reloads page 2, and the employeeId check in
        /// LoadMemberAsync keeps duplicates out.
        /// </summary>
        internal void CheckAndLoadMoreMember(MembersWithPictureViewDTO members)
        {
            if ((ListAllMembers != null && ListAllMembers.Count > 0) && (ListAllMembers.Last() == members))
            {
                if (_lastCheck == null || (members != _lastCheck))
                {
                    this._pageIndex++;
                    _lastCheck = members;
                }


                LoadMemberAsync();
            }
        }
        /// <summary>
        /// Pages are 1-based. Page 1 means "replace the list" everywhere else in this class.
        /// </summary>
        int _pageIndex = 1;
        int _pageSize = 20;

        public ObservableCollection<MembersWithPictureViewDTO> ListAllMembers
        {
            get
            {
                return _listAllEmployee;
            }

            set
            {
                _listAllEmployee = value;
                OnPropertyChanged("ListAllMembers");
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
                OnPropertyChanged("IsRefreshing");
            }
        }
        public bool ShowFilter
        {
            get
            {
                return _showFilter;
            }

            set
            {
                _showFilter = value;
                OnPropertyChanged("ShowFilter");
            }
        }
        public MembersWithPictureViewDTO MemberParam
        {
            get
            {
                return _memberParam;
            }

            set
            {
                _memberParam = value;
                OnPropertyChanged("MemberParam");
            }
        }

        public event EventHandler<MembersWithPictureViewDTO> RowTapped;
        public event EventHandler<ToggleMenuEventArgs> ToggledMenu;
        public event EventHandler<Page> Navigated;
        #endregion

        public event EventHandler<string> Warning;
        /// <summary>
        /// Clears the paging state, the last-row marker and the picture-request set, then loads
        /// page 1. Because the set is cleared, pictures are fetched again for the new rows.
        /// </summary>
        public void InitialMember()
        {
            this._lastCheck = null;
            _loadedEmployeeId = new List<string>();
            this._pageIndex = 1;
            ListAllMembers = new ObservableCollection<MembersWithPictureViewDTO>();
            LoadMemberAsync();
        }
        /// <summary>
        /// Runs as async void, so callers cannot await it, and its errors do not reach them.
        /// </summary>
        private async void LoadMemberAsync()
        {
            if (_flowAccessMode == FlowAccessMode.Manager || _flowAccessMode == FlowAccessMode.AdminHR)
            {
                IsLoading = true;
                // Only the first page blocks the screen. Later pages load while the existing rows
                // stay usable.
                IsBlock = _pageIndex == 1;

                var ps = App.UserProfile;
                SingleResultListDTO<EmployeeMinimumViewDTO> r;

                if (_flowAccessMode == FlowAccessMode.Manager)
                {
                    // The manager query is keyed on the signed-in user's employeeId and a
                    // null-safe profile read. The boolean and null arguments are passed through as
                    // they are.
                    r = await APIv4.GetMembers(ps?.employeeId, null, true, false, false, false, _pageSize, _pageIndex, FilterText);
                }
                else
                {
                    r = await APIv4.GetEmployeeMinimunFilter(_filter, true, false, _pageSize, _pageIndex);
                }

                // The loading flags are cleared before the result is checked, so they reset on
                // both success and failure.
                IsLoading = false;
                IsBlock = false;
                if (r.IsSuccess)
                {
                    // A null list is also rebuilt here, which covers the load started from the
                    // constructor before any list exists.
                    if (_pageIndex == 1 || ListAllMembers == null)
                    {
                        ListAllMembers = new ObservableCollection<MembersWithPictureViewDTO>(r.ResultDatas.Select(x => new MembersWithPictureViewDTO(x)));
                    }
                    else
                    {
                        foreach (var item in r.ResultDatas)
                        {
                            // Rows already present by employeeId are skipped. This keeps a
                            // re-requested page or overlapping results from adding the same
                            // employee twice.
                            if (!ListAllMembers.Any(x => x.employeeId == item.employeeId))
                            {
                                ListAllMembers.Add(new MembersWithPictureViewDTO(item));
                            }
                        }
                    }

                }
                else
                {
                    // A failed first page shows an empty list. A failed later page keeps the rows
                    // already shown. In both cases the API message is raised as a warning.
                    if (_pageIndex == 1)
                    {
                        ListAllMembers = new ObservableCollection<MembersWithPictureViewDTO>();
                    }
                    Warning?.Invoke(this, r.ResultMessage);
                }
            }
            else
            {
                Warning?.Invoke(this, AppResource.NoAccess);
            }
        }

        /// <summary>
        /// Checks for the id and adds it under one lock, so only the first caller for an id gets
        /// true until the id is removed.
        /// </summary>
        private bool NeedRequestEmployeePic(string employeeId)
        {
            lock (_loadedEmployeeId)
            {
                if (!_loadedEmployeeId.Contains(employeeId))
                {
                    _loadedEmployeeId.Add(employeeId);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Removing the id lets the next LoadEmployeePicture call for this employee try again.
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
        /// Starts the cache read and the service fetch without awaiting either. Whichever finishes
        /// last sets the thumbnail, because the code does not order them.
        /// </summary>
        public void LoadEmployeePicture(string employeeId)
        {
            if (NeedRequestEmployeePic(employeeId))
            {
                SetFromCacheAsync(employeeId);
                GetLastedAsync(employeeId);
            }
        }
        /// <summary>
        /// If the fetch succeeds, the picture is applied on the main thread, since it changes a
        /// bound row. If it fails, the id is removed so a later request can retry.
        /// </summary>
        public async void GetLastedAsync(string employeeId)
        {
            var thumbnial = await EmployeePictureServices.GetLastUpdatedThumbnailAsync(employeeId);
            if (thumbnial.IsSuccess)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The row is looked up again at apply time. If the list was replaced in the
                    // meantime and the employee is no longer in it, nothing is set.
                    var items = ListAllMembers.FirstOrDefault(x => x.employeeId == employeeId);
                    if (items != null)
                    {
                        items.thumbnail = thumbnial.Picture;
                    }
                });
            }
            else
            {
                RemoveLoadedEmployeePic(employeeId);
            }
        }
        /// <summary>
        /// A cache miss (null) is left alone. GetLastedAsync is still responsible for supplying the
        /// picture.
        /// </summary>
        public async void SetFromCacheAsync(string employeeId)
        {
            var employeePicture = await EmployeePictureServices.GetEmployeePictureCacheAsync(employeeId);
            if (employeePicture != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Like GetLastedAsync, this looks the row up at apply time and sets nothing if
                    // the employee is not in the current list.
                    var items = ListAllMembers.FirstOrDefault(x => x.employeeId == employeeId);
                    if (items != null)
                    {
                        items.thumbnail = employeePicture.Thumbnail;
                    }
                });
            }
        }
    }
}
