/*
 * A search screen for asset borrow forms. It gathers filter choices: a transfer type, a status
 * that depends on that type, source and target organizations, a date range and a return status. It
 * sends them to ErpApiServices and shows the returned forms as a list. Every picker and detail
 * page it creates is handed to the host through OnPushPage, and each picker's selection event
 * writes back into a Select* property. Those setters also update the text, colour and icon the
 * view binds to. Saving or adding a form in a detail page triggers a reload with the current
 * filters, and the organization list is fetched once and shared by both organization pickers.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Each property setter stores its field and then calls the base OnPropertyChanged with its own
    /// name, so a setter that assigns other properties also raises their notifications.
    /// </summary>
    public class AssetBorrowFormListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as the search title, and the constructor sets IsFilter to true, which assigns the
        /// same title again.
        /// </summary>
        private string _pageTitle = AppResource.SearchAssetBorrowForm;
        private bool _isLoading;
        /// <summary>
        /// True while the filter inputs are the active view. Searching or reloading after a detail
        /// page sets it to false, and the page title follows it.
        /// </summary>
        private bool _isFilter = false;
        private ObservableCollection<ERPAssetBorrowForm> _assetBorrowFormLists;
        /// <summary>
        /// When true, AddAssetBorrowFormCommand does nothing, and the flag is passed to every
        /// detail page opened from the list.
        /// </summary>
        private bool _readOnly;

        /// <summary>
        /// The view model never navigates itself. The host must subscribe and push the page it
        /// receives; with no subscriber the null-conditional call drops the page and nothing is
        /// shown.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
                // True gives the search title and false gives the list title, so toggling the view
                // always updates the heading as well.
                PageTitle = value ? AppResource.SearchAssetBorrowForm : AppResource.AssetBorrowFormList;
                OnPropertyChanged(nameof(IsFilter));
            }
        }

        public ObservableCollection<ERPAssetBorrowForm> AssetBorrowFormLists
        {
            get { return _assetBorrowFormLists; }
            set
            {
                _assetBorrowFormLists = value;
                OnPropertyChanged(nameof(AssetBorrowFormLists));
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        /// <summary>
        /// IsFilter is assigned through the property rather than the field, so PageTitle is set in
        /// the same step.
        /// </summary>
        public AssetBorrowFormListPageViewModel(bool readOnly = false)
        {
            IsFilter = true;
            ReadOnly = readOnly;
        }

        /// <summary>
        /// Each tap builds a new detail page carrying the read-only flag and subscribes the list
        /// reload to its update event.
        /// </summary>
        public ICommand AssetBorrowFormSelectedCommand => new Command<ERPAssetBorrowForm>((assetBorrowForm) =>
        {
            var detailPage = new AssetBorrowFormDetailPage(assetBorrowForm, _readOnly);
            detailPage.OnBorrowFormUpdated += DetailPage_OnBorrowFormUpdated;
            OnPushPage?.Invoke(this, detailPage);
        });

        /// <summary>
        /// In read-only mode it returns before any page is created. Otherwise an empty detail page
        /// opens, and its add event goes to the same reload handler used for edits.
        /// </summary>
        public ICommand AddAssetBorrowFormCommand => new Command(() =>
        {
            if (_readOnly) { return; }

            var detailPage = new AssetBorrowFormDetailPage();
            detailPage.OnBorrowFormAdded += DetailPage_OnBorrowFormUpdated;
            OnPushPage?.Invoke(this, detailPage);
        });

        /// <summary>
        /// Flips between the filter view and the result list without running a query.
        /// </summary>
        public ICommand FilterToggleCommand => new Command(() =>
        {
            IsFilter = !IsFilter;
        });

        /// <summary>
        /// The IsLoading check stops a second request from starting while one is still awaiting.
        /// The view switches to the list before the results arrive.
        /// </summary>
        public ICommand SearchCommand => new Command(() =>
        {
            if (!IsLoading)
            {
                IsFilter = false;
                LoadAssetBorrowFormAsync();
            }
        });

        /// <summary>
        /// Only resets the filter inputs. The current result list and the view mode stay as they
        /// are until the next search.
        /// </summary>
        public ICommand ClearCommand => new Command(() =>
        {
            ClearFilter();
        });

        /// <summary>
        /// IsLoading is cleared as soon as the call returns, before the result is checked. A null
        /// response, non-zero Result or null Data replaces the list with an empty one rather than
        /// keeping the previous results.
        /// </summary>
        private async void LoadAssetBorrowFormAsync()
        {
            IsLoading = true;
            // Unset selections become an empty string for the type and status codes, and null for
            // the organization ids. For example, with only the out type chosen the call sends "O",
            // "", null, null, the two dates, and SelectedStatusValue.
            var result = await ErpApiServices.GetAssetBorrowFormListAsync(SelectTransferType?.Value ?? "",
                                                                          SelectStatus?.Value ?? "",
                                                                          SelectSourceOrganization?.Id,
                                                                          SelectTargetOrganization?.Id,
                                                                          TransferDateFromFilter,
                                                                          TransferDateToFilter,
                                                                          SelectedStatusValue);
            IsLoading = false;

            // A Result of 0 is the only success case; the list is rebuilt from Data as a new
            // collection instead of being changed in place.
            if (result != null && result.Result == 0 && result.Data != null)
            {
                AssetBorrowFormLists = new ObservableCollection<ERPAssetBorrowForm>(result.Data);
            }
            else
            {
                AssetBorrowFormLists = new ObservableCollection<ERPAssetBorrowForm>();
            }
        }

        /// <summary>
        /// Setting SelectTransferType to null already clears SelectStatus through its setter, so
        /// the next assignment repeats it harmlessly. The return status goes back to empty, which
        /// SelectedStatusValue turns into null.
        /// </summary>
        private void ClearFilter()
        {
            SelectTransferType = null;
            SelectStatus = null;
            SelectSourceOrganization = null;
            SelectTargetOrganization = null;
            TransferDateFromFilter = null;
            TransferDateToFilter = null;
            SelectReturnStatus = string.Empty;
        }

        /// <summary>
        /// Shared by both the added and the updated events of detail pages. It shows the list and
        /// queries again with whatever filters are currently set.
        /// </summary>
        private void DetailPage_OnBorrowFormUpdated(object sender, EventArgs e)
        {
            IsFilter = false;
            LoadAssetBorrowFormAsync();
        }

        /// <summary>
        /// Two transfer-type choices. A Value of "O" makes PushStatusListPage offer the out status
        /// list; any other value gives the in list.
        /// </summary>
        private readonly List<ERPStatus> _erpTransferType = new List<ERPStatus>()
        {
            new ERPStatus(){Name = AppResource.TransferTypeIn, Value = "I"},
            new ERPStatus(){Name = AppResource.TransferTypeOut, Value = "O"},
        };

        private ERPStatus _selectTransferType;

        /// <summary>
        /// AppResource.All in gray stands for "no filter". The setter replaces it with the chosen
        /// name in black.
        /// </summary>
        private string _transferTypeText = AppResource.All;
        public string TransferTypeText
        {
            get { return _transferTypeText; }
            set
            {
                _transferTypeText = value;
                OnPropertyChanged(nameof(TransferTypeText));
            }
        }

        private Color _transferTypeTextColor = Xamarin.Forms.Color.Gray;
        public Color TransferTypeTextColor
        {
            get { return _transferTypeTextColor; }
            set
            {
                _transferTypeTextColor = value;
                OnPropertyChanged(nameof(TransferTypeTextColor));
            }
        }

        /// <summary>
        /// The chevron means the picker opens on tap, and the cross means a tap clears the choice;
        /// TransferTypeToggleCommand makes the same decision from SelectTransferType.
        /// </summary>
        private string _transferTypeIcon = "fas-chevron-down";
        public string TransferTypeIcon
        {
            get { return _transferTypeIcon; }
            set
            {
                _transferTypeIcon = value;
                OnPropertyChanged(nameof(TransferTypeIcon));
            }
        }

        private Color _transferTypeIconColor = Xamarin.Forms.Color.Gray;
        public Color TransferTypeIconColor
        {
            get { return _transferTypeIconColor; }
            set
            {
                _transferTypeIconColor = value;
                OnPropertyChanged(nameof(TransferTypeIconColor));
            }
        }

        /// <summary>
        /// Besides the label, colour and icon, this drives the status field. Its background turns
        /// to default when a type is chosen and to WhiteSmoke when none is chosen. UpdateStatusIcon
        /// runs after both fields may have changed, because the status icon depends on both.
        /// </summary>
        public ERPStatus SelectTransferType
        {
            get { return _selectTransferType; }
            set
            {
                _selectTransferType = value;
                TransferTypeText = value != null ? value.Name : AppResource.All;
                TransferTypeTextColor = value != null ? Xamarin.Forms.Color.Black : Xamarin.Forms.Color.Gray;
                TransferTypeIcon = value != null ? "fas-times" : "fas-chevron-down";
                TransferTypeIconColor = value != null ? Xamarin.Forms.Color.Red : Xamarin.Forms.Color.Gray;

                // The status lists differ by transfer type, so a status kept after the type is
                // removed could not be chosen again from the picker.
                if(value == null) { SelectStatus = null; }

                StatusBackColor = value != null ? default : Color.WhiteSmoke;
                UpdateStatusIcon();
                OnPropertyChanged(nameof(SelectTransferType));
            }
        }

        public ICommand TransferTypeListPageCommand => new Command(() =>
        {
            PushTransferTypeListPage();
        });

        /// <summary>
        /// With nothing selected it opens the picker; otherwise it clears the selection, matching
        /// the chevron and cross icons.
        /// </summary>
        public ICommand TransferTypeToggleCommand => new Command(() =>
        {
            if (SelectTransferType == null)
            {
                PushTransferTypeListPage();
            }
            else
            {
                SelectTransferType = null;
            }
        });

        private void PushTransferTypeListPage()
        {
            // The picker gets a title resource and the two-entry type list. Its StatusSelected
            // event sets SelectTransferType.
            var page = new ERPStatusListPage(AppResource.TransferType_Return, _erpTransferType);
            page.StatusSelected += TransferTypeListPage_TransferTypeSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void TransferTypeListPage_TransferTypeSelected(object sender, ERPStatus e)
        {
            SelectTransferType = e;
        }

        /// <summary>
        /// Seven statuses for the out type. Unlike the in list, it includes the "3" entry.
        /// </summary>
        private readonly List<ERPStatus> _erpStatusOut = new List<ERPStatus>()
        {
            new ERPStatus(){Name = AppResource.AssetBorrowFormN, Value = "N"},
            new ERPStatus(){Name = AppResource.AssetBorrowFormB, Value = "B"},
            new ERPStatus(){Name = AppResource.AssetBorrowFormS, Value = "S"},
            new ERPStatus(){Name = AppResource.AssetBorrowForm1, Value = "1"},
            new ERPStatus(){Name = AppResource.AssetBorrowForm2, Value = "2"},
            new ERPStatus(){Name = AppResource.AssetBorrowForm3, Value = "3"},
            new ERPStatus(){Name = AppResource.AssetBorrowFormF, Value = "F"},
        };

        /// <summary>
        /// Six statuses for the in type, the same as the out list without "3".
        /// </summary>
        private readonly List<ERPStatus> _erpStatusIn = new List<ERPStatus>()
        {
            new ERPStatus(){Name = AppResource.AssetBorrowFormN, Value = "N"},
            new ERPStatus(){Name = AppResource.AssetBorrowFormB, Value = "B"},
            new ERPStatus(){Name = AppResource.AssetBorrowFormS, Value = "S"},
            new ERPStatus(){Name = AppResource.AssetBorrowForm1, Value = "1"},
            new ERPStatus(){Name = AppResource.AssetBorrowForm2, Value = "2"},
            new ERPStatus(){Name = AppResource.AssetBorrowFormF, Value = "F"},
        };

        private ERPStatus _selectStatus;

        private string _statusText = AppResource.All;
        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        private Color _statusTextColor = Xamarin.Forms.Color.Gray;
        public Color StatusTextColor
        {
            get { return _statusTextColor; }
            set
            {
                _statusTextColor = value;
                OnPropertyChanged(nameof(StatusTextColor));
            }
        }

        private string _statusIcon = "fas-chevron-down";
        public string StatusIcon
        {
            get { return _statusIcon; }
            set
            {
                _statusIcon = value;
                OnPropertyChanged(nameof(StatusIcon));
            }
        }

        private Color _statusColor = Xamarin.Forms.Color.Gray;
        public Color StatusIconColor
        {
            get { return _statusColor; }
            set
            {
                _statusColor = value;
                OnPropertyChanged(nameof(StatusIconColor));
            }
        }

        /// <summary>
        /// Unlike the type setter, this leaves StatusBackColor alone and sets the icon through
        /// UpdateStatusIcon, because the icon also depends on the transfer type.
        /// </summary>
        public ERPStatus SelectStatus
        {
            get { return _selectStatus; }
            set
            {
                _selectStatus = value;
                StatusText = value != null ? value.Name : AppResource.All;
                StatusTextColor = value != null ? Xamarin.Forms.Color.Black : Xamarin.Forms.Color.Gray;
                UpdateStatusIcon();
                OnPropertyChanged(nameof(SelectStatus));
            }
        }

        /// <summary>
        /// There are three states. A chosen status shows a red cross, a type with no status shows a
        /// gray chevron, and no type shows a null icon with default colour. For example, with type
        /// "I" and no status the result is a gray chevron.
        /// </summary>
        private void UpdateStatusIcon()
        {
            StatusIcon = _selectStatus != null ? "fas-times" :
                          _selectTransferType != null ? "fas-chevron-down" : null;

            StatusIconColor = _selectStatus != null ? Xamarin.Forms.Color.Red :
                              _selectTransferType != null ? Xamarin.Forms.Color.Gray : default(Color);
        }

        /// <summary>
        /// Starts as WhiteSmoke to match the initial state with no transfer type chosen.
        /// </summary>
        private Color _statusBackColor = Color.WhiteSmoke;
        public Color StatusBackColor
        {
            get { return _statusBackColor; }
            set
            {
                _statusBackColor = value;
                OnPropertyChanged(nameof(StatusBackColor));
            }
        }

        public ICommand StatusListPageCommand => new Command(() =>
        {
            PushStatusListPage();
        });

        /// <summary>
        /// If no status is set it tries to open the picker, which does nothing without a transfer
        /// type; otherwise it clears the status.
        /// </summary>
        public ICommand StatusToggleCommand => new Command(() =>
        {
            if (SelectStatus == null)
            {
                PushStatusListPage();
            }
            else
            {
                SelectStatus = null;
            }
        });

        /// <summary>
        /// With no transfer type the method returns and no page is pushed. Otherwise "O" selects
        /// the out list and every other value selects the in list.
        /// </summary>
        private void PushStatusListPage()
        {
            // This empty list is always replaced or unused, since both paths that push a page
            // assign one of the status lists.
            List<ERPStatus> _list = new List<ERPStatus>();

            if (SelectTransferType == null) { return; }

            if (SelectTransferType.Value == "O")
            {
                _list = _erpStatusOut;
            }
            else
            {
                _list = _erpStatusIn;
            }

            var page = new ERPStatusListPage(_list);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void StatusListPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectStatus = e;
        }

        /// <summary>
        /// One cache serves both organization pickers. _orgLoaded becomes true only after a
        /// successful fetch, so a failed fetch is tried again on the next open.
        /// </summary>
        private List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        private bool _orgLoaded;

        private string _sourceOrganizationText = AppResource.All;
        public string SourceOrganizationText
        {
            get { return _sourceOrganizationText; }
            set
            {
                _sourceOrganizationText = value;
                OnPropertyChanged(nameof(SourceOrganizationText));
            }
        }

        private Color _sourceOrganizationTextColor = Xamarin.Forms.Color.Gray;
        public Color SourceOrganizationTextColor
        {
            get { return _sourceOrganizationTextColor; }
            set
            {
                _sourceOrganizationTextColor = value;
                OnPropertyChanged(nameof(SourceOrganizationTextColor));
            }
        }

        private string _sourceOrganizationIcon = "fas-chevron-down";
        public string SourceOrganizationIcon
        {
            get { return _sourceOrganizationIcon; }
            set
            {
                _sourceOrganizationIcon = value;
                OnPropertyChanged(nameof(SourceOrganizationIcon));
            }
        }

        private Color _sourceOrganizationIconColor = Xamarin.Forms.Color.Gray;
        public Color SourceOrganizationIconColor
        {
            get { return _sourceOrganizationIconColor; }
            set
            {
                _sourceOrganizationIconColor = value;
                OnPropertyChanged(nameof(SourceOrganizationIconColor));
            }
        }

        private ERPOrganization _selectSourceOrganization;
        /// <summary>
        /// The label uses ShowOrganizationDisplay from the chosen organization. The id is what the
        /// search sends.
        /// </summary>
        public ERPOrganization SelectSourceOrganization
        {
            get { return _selectSourceOrganization; }
            set
            {
                _selectSourceOrganization = value;
                SourceOrganizationText = value != null ? value.ShowOrganizationDisplay : AppResource.All;
                SourceOrganizationTextColor = value != null ? Xamarin.Forms.Color.Black : Xamarin.Forms.Color.Gray;
                SourceOrganizationIcon = value != null ? "fas-times" : "fas-chevron-down";
                SourceOrganizationIconColor = value != null ? Xamarin.Forms.Color.Red : Xamarin.Forms.Color.Gray;
                OnPropertyChanged(nameof(SelectSourceOrganization));
            }
        }

        public ICommand SourceOrganizationListPageCommand => new Command(() =>
        {
            CheckLoadSourceOrgList();
        });

        public ICommand SourceOrganizationToggleCommand => new Command(() =>
        {
            if (SelectSourceOrganization == null)
            {
                CheckLoadSourceOrgList();
            }
            else
            {
                SelectSourceOrganization = null;
            }
        });

        /// <summary>
        /// The picker is pushed only after the awaited fetch finishes. If the fetch fails, the page
        /// still opens with the cached list, which is empty before any success.
        /// </summary>
        private async void CheckLoadSourceOrgList()
        {
            if (!_orgLoaded)
            {
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();

                if (result != null && result.Result == 0)
                {
                    _eRPOrganizations = result.Data;
                    _orgLoaded = true;
                }
            }

            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgPage_SourceOrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgPage_SourceOrganizationSelected(object sender, ERPOrganization e)
        {
            SelectSourceOrganization = e;
        }

        private string _targetOrganizationText = AppResource.All;
        public string TargetOrganizationText
        {
            get { return _targetOrganizationText; }
            set
            {
                _targetOrganizationText = value;
                OnPropertyChanged(nameof(TargetOrganizationText));
            }
        }

        private Color _targetOrganizationTextColor = Xamarin.Forms.Color.Gray;
        public Color TargetOrganizationTextColor
        {
            get { return _targetOrganizationTextColor; }
            set
            {
                _targetOrganizationTextColor = value;
                OnPropertyChanged(nameof(TargetOrganizationTextColor));
            }
        }

        private string _targetOrganizationIcon = "fas-chevron-down";
        public string TargetOrganizationIcon
        {
            get { return _targetOrganizationIcon; }
            set
            {
                _targetOrganizationIcon = value;
                OnPropertyChanged(nameof(TargetOrganizationIcon));
            }
        }

        private Color _targetOrganizationIconColor = Xamarin.Forms.Color.Gray;
        public Color TargetOrganizationIconColor
        {
            get { return _targetOrganizationIconColor; }
            set
            {
                _targetOrganizationIconColor = value;
                OnPropertyChanged(nameof(TargetOrganizationIconColor));
            }
        }

        private ERPOrganization _selectTargetOrganization;
        public ERPOrganization SelectTargetOrganization
        {
            get { return _selectTargetOrganization; }
            set
            {
                _selectTargetOrganization = value;
                TargetOrganizationText = value != null ? value.ShowOrganizationDisplay : AppResource.All;
                TargetOrganizationTextColor = value != null ? Xamarin.Forms.Color.Black : Xamarin.Forms.Color.Gray;
                TargetOrganizationIcon = value != null ? "fas-times" : "fas-chevron-down";
                TargetOrganizationIconColor = value != null ? Xamarin.Forms.Color.Red : Xamarin.Forms.Color.Gray;
                OnPropertyChanged(nameof(SelectTargetOrganization));
            }
        }

        public ICommand TargetOrganizationListPageCommand => new Command(() =>
        {
            CheckLoadTargetOrgList();
        });

        public ICommand TargetOrganizationToggleCommand => new Command(() =>
        {
            if (SelectTargetOrganization == null)
            {
                CheckLoadTargetOrgList();
            }
            else
            {
                SelectTargetOrganization = null;
            }
        });

        /// <summary>
        /// Same flow as the source picker, but the selection goes to the target handler. Whichever
        /// picker loads first fills the cache for both.
        /// </summary>
        private async void CheckLoadTargetOrgList()
        {
            if (!_orgLoaded)
            {
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (result != null && result.Result == 0)
                {
                    _eRPOrganizations = result.Data;
                    _orgLoaded = true;
                }
            }

            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgPage_TargetOrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgPage_TargetOrganizationSelected(object sender, ERPOrganization e)
        {
            SelectTargetOrganization = e;
        }

        private Color _transferDateFromFilterTextColor = Color.Gray;
        public Color TransferDateFromFilterTextColor
        {
            get { return _transferDateFromFilterTextColor; }
            set
            {
                _transferDateFromFilterTextColor = value;
                OnPropertyChanged(nameof(TransferDateFromFilterTextColor));
            }
        }

        /// <summary>
        /// A set date turns its label black and null turns it gray. Nothing here checks that the
        /// from date comes before the to date.
        /// </summary>
        private DateTime? _transferDateFromFilter;
        public DateTime? TransferDateFromFilter
        {
            get { return _transferDateFromFilter; }
            set
            {
                _transferDateFromFilter = value;
                TransferDateFromFilterTextColor = value.HasValue ? Xamarin.Forms.Color.Black : Xamarin.Forms.Color.Gray;
                OnPropertyChanged(nameof(TransferDateFromFilter));
            }
        }

        private Color _transferDateToFilterTextColor = Color.Gray;
        public Color TransferDateToFilterTextColor
        {
            get { return _transferDateToFilterTextColor; }
            set
            {
                _transferDateToFilterTextColor = value;
                OnPropertyChanged(nameof(TransferDateToFilterTextColor));
            }
        }

        private DateTime? _transferDateToFilter;
        public DateTime? TransferDateToFilter
        {
            get { return _transferDateToFilter; }
            set
            {
                _transferDateToFilter = value;
                TransferDateToFilterTextColor = value.HasValue ? Xamarin.Forms.Color.Black : Xamarin.Forms.Color.Gray;
                OnPropertyChanged(nameof(TransferDateToFilter));
            }
        }

        /// <summary>
        /// Starts as empty, and ClearFilter resets it to empty; SelectedStatusValue reads this
        /// field.
        /// </summary>
        private string _selectReturnStatus = string.Empty;
        public string SelectReturnStatus
        {
            get { return _selectReturnStatus; }
            set
            {
                _selectReturnStatus = value;
                OnPropertyChanged(nameof(SelectReturnStatus));
            }
        }

        /// <summary>
        /// Sends null instead of an empty string, so an unset return status reaches the API as
        /// null; any non-empty text is passed unchanged.
        /// </summary>
        public string SelectedStatusValue => string.IsNullOrEmpty(_selectReturnStatus) ? null : _selectReturnStatus;
    }
}
