/*
 * Backs a page that filters asset transfers, fetches them from the ERP API and shows the result
 * list. Each filter (transfer type, transfer status, source and target organization, date range)
 * has a value property whose setter also updates its display text, colour and icon. Picker and
 * detail pages are never navigated to here; they are handed to OnPushPage subscribers, and their
 * selection events write back into the same setters. The transfer status choices depend on the
 * selected type. Organizations are fetched lazily once and cached for both organization pickers.
 * Searches and detail-page saves go through LoadAssetTransferAsync, which replaces
 * AssetTransferList.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.ComponentModel;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Models;
using System.Collections.ObjectModel;
using MobileTAv4.Views;

namespace MobileTAv4.ViewModels
{
    public class AssetTransferPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Every picker and detail page is raised here for the hosting view to display; with no
        /// subscriber the null-conditional invoke does nothing, so the select, toggle and add
        /// commands then have no visible effect.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
      
        /// <summary>
        /// Starts with the search title because the constructor sets IsFilter to true.
        /// </summary>
        private string _pageTitle = AppResource.SearchAssetTransfer;
        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; OnPropertyChanged("PageTitle"); }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        private bool _isFilter;
        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
                // True shows the filter panel under the search title; false shows the results
                // under the list title. Search and detail saves set it to false.
                PageTitle = value ? AppResource.SearchAssetTransfer : AppResource.AssetTransferList;
                OnPropertyChanged("IsFilter");
            }
        }

        private string _transferTypeText = AppResource.All;
        public string TransferTypeText
        {
            get { return _transferTypeText; }
            set { _transferTypeText = value; OnPropertyChanged("TransferTypeText"); }
        }

        private Color _transferTypeTextColor = Color.Gray;
        public Color TransferTypeTextColor
        {
            get { return _transferTypeTextColor; }
            set { _transferTypeTextColor = value; OnPropertyChanged("TransferTypeTextColor"); }
        }

        /// <summary>
        /// "fas-chevron-down" means the field is empty and tapping opens a picker; the setter
        /// switches it to "fas-times" once a value is set, which matches the toggle command
        /// clearing the value.
        /// </summary>
        private string _transferTypeIcon = "fas-chevron-down";
        public string TransferTypeIcon
        {
            get { return _transferTypeIcon; }
            set { _transferTypeIcon = value; OnPropertyChanged("TransferTypeIcon"); }
        }
        private Color _transferTypeIconColor = Color.Gray;
        public Color TransferTypeIconColor
        {
            get { return _transferTypeIconColor; }
            set { _transferTypeIconColor = value; OnPropertyChanged("TransferTypeIconColor"); }
        }

        /// <summary>
        /// The Value codes "I" and "O" are what PushSelectedTransferStatusPage compares against to
        /// pick a status list, and what is sent to the API as the type filter.
        /// </summary>
        public List<ERPStatus> _transferTypeList = new List<ERPStatus>()
        {
            new ERPStatus(){ Name= AppResource.TransferTypeIn, Value = "I"},
            new ERPStatus(){ Name= AppResource.TransferTypeOut, Value = "O"},
          };
         
      
        private ERPStatus _selectedTransferType;
        public ERPStatus SelectedTransferType
        {
            get { return _selectedTransferType; }
            set
            {
                _selectedTransferType = value;
                TransferTypeText = value != null ? value.Name : AppResource.All;
                TransferTypeTextColor = value != null ? Color.Black : Color.Gray;
                TransferTypeIcon = value != null ? "fas-times" : "fas-chevron-down";
                TransferTypeIconColor = value != null ? Color.Red : Color.Gray;
                // The status lists depend on the type, so clearing the type also clears the
                // status. Changing from one type to another keeps the current status, because its
                // codes exist in both lists.
                if(value == null)
                {
                    SelectedTransferStatus = null;
                }
                // Runs after the possible status reset so the status icon reflects the new type.
                // With no type and no status, the icon becomes null.
                UpdateTransferStatusIcon();
                // WhiteSmoke greys out the status field while no type is chosen. Its picker will
                // not open in that state anyway.
                TransferStatusBackColor = value == null ? Color.WhiteSmoke : default(Color);
                OnPropertyChanged("SelectedTransferType");
            }
        }

        /// <summary>
        /// The commands are expression-bodied, so each read creates a new Command. Select always
        /// opens the picker. Toggle clears an existing value and only opens the picker when the
        /// field is empty.
        /// </summary>
        public ICommand TransferTypeSelectCommand => new Command(() =>
        {
            PushSelectedTransferTypePage();
        });

        public ICommand TransferTypeToggleCommand => new Command(() =>
        {
            if(_selectedTransferType != null)
            {
                SelectedTransferType = null;
            }else
            {
                PushSelectedTransferTypePage();
            }
        });

        private void PushSelectedTransferTypePage()
        {
            // A new page is built on every open, so the handler is attached once per page instance
            // and never stacks on one page.
            var page = new ERPStatusListPage(AppResource.TransferType_Transfer, _transferTypeList);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void StatusListPage_StatusSelected(object sender, ERPStatus e)
        {
           SelectedTransferType = e;
        }

        private string _transferStatusText = AppResource.All;
        public string TransferStatusText
        {
            get { return _transferStatusText; }
            set { _transferStatusText = value; OnPropertyChanged("TransferStatusText"); }
        }

        private Color _transferStatusTextColor = Color.Gray;
        public Color TransferStatusTextColor
        {
            get { return _transferStatusTextColor; }
            set { _transferStatusTextColor = value; OnPropertyChanged("TransferStatusTextColor"); }
        }

        private string _transferStatusIcon;
        public string TransferStatusIcon
        {
            get { return _transferStatusIcon; }
            set { _transferStatusIcon = value; OnPropertyChanged("TransferStatusIcon"); }
        }
        private Color _transferStatusIconColor = Color.Gray;
        public Color TransferStatusIconColor
        {
            get { return _transferStatusIconColor; }
            set { _transferStatusIconColor = value; OnPropertyChanged("TransferStatusIconColor"); }
        }

        private Color _transferStatusBackColor = Color.WhiteSmoke;
        public Color TransferStatusBackColor
        {
            get { return _transferStatusBackColor; }
            set { _transferStatusBackColor = value; OnPropertyChanged("TransferStatusBackColor"); }
        }

        /// <summary>
        /// The In and Out lists use the same codes (N, S, 1, 2, 3, F, C) and differ only in display
        /// names, so a status Value alone does not say which type it belongs to. The API always
        /// receives the type as well.
        /// </summary>
        public List<ERPStatus> _transferStatusIn = new List<ERPStatus>()
        {
           new ERPStatus(){ Name= AppResource.TransferTypeInN, Value = "N"},
            new ERPStatus(){ Name= AppResource.TransferTypeInS, Value = "S"},
            new ERPStatus(){ Name= AppResource.TransferTypeIn1, Value = "1"},
            new ERPStatus(){ Name= AppResource.TransferTypeIn2, Value = "2"},
            new ERPStatus(){ Name= AppResource.TransferTypeIn3, Value = "3"},
            new ERPStatus(){ Name= AppResource.TransferTypeInF, Value = "F"},
            new ERPStatus(){ Name= AppResource.TransferTypeInC, Value = "C"},
          };

        public List<ERPStatus> _transferStatusOut = new List<ERPStatus>()
        {
           new ERPStatus(){ Name= AppResource.TransferTypeOutN, Value = "N"},
            new ERPStatus(){ Name= AppResource.TransferTypeOutS, Value = "S"},
            new ERPStatus(){ Name= AppResource.TransferTypeOut1, Value = "1"},
            new ERPStatus(){ Name= AppResource.TransferTypeOut2, Value = "2"},
            new ERPStatus(){ Name= AppResource.TransferTypeOut3, Value = "3"},
            new ERPStatus(){ Name= AppResource.TransferTypeOutF, Value = "F"},
            new ERPStatus(){ Name= AppResource.TransferTypeOutC, Value = "C"},
          };

        private ERPStatus _selectedTransferStatus;
        public ERPStatus SelectedTransferStatus
        {
            get { return _selectedTransferStatus; }
            set
            {
                _selectedTransferStatus = value;
                OnPropertyChanged("SelectedTransferStatus");
                TransferStatusText = value != null ? value.Name : AppResource.All;
                TransferStatusTextColor = value != null ? Color.Black : Color.Gray;
                UpdateTransferStatusIcon();
            }
        }

        private void UpdateTransferStatusIcon()
        {
            // There are three states. A status is set: red "fas-times". Only a type is set: grey
            // chevron. Neither is set: null icon and default colour. For example, type "O" with no
            // status gives the grey chevron.
            TransferStatusIcon = _selectedTransferStatus != null ? "fas-times" : (_selectedTransferType != null ? "fas-chevron-down" : null);
            TransferStatusIconColor = _selectedTransferStatus != null ? Color.Red : (_selectedTransferType != null ? Color.Gray : default(Color));
        }

        public ICommand TransferStatusSelectCommand => new Command(() =>
        {
            PushSelectedTransferStatusPage();
        });

        public ICommand TransferStatusToggleCommand => new Command(() =>
        {
            if (_selectedTransferStatus != null)
            {
                SelectedTransferStatus = null;
            }
            else
            {
                PushSelectedTransferStatusPage();
            }
        });

        private void PushSelectedTransferStatusPage()
        {
            // With no type there is no list to offer, so nothing is pushed. The same silent return
            // happens for any type whose Value is neither "I" nor "O".
            if(_selectedTransferType == null)
            {
                return;
            }
            var list = new List<ERPStatus>();
            if(_selectedTransferType.Value == "I")
            {
                list = _transferStatusIn;
            }
            else if(_selectedTransferType.Value == "O")
            {
                list = _transferStatusOut;
            }else
            {
                return;
            }
            // Unlike the type picker, this page is built without a title argument.
            var page = new ERPStatusListPage(list);
            page.StatusSelected += SelectedStausPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void SelectedStausPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectedTransferStatus = e;
        }

        private string _selectedSourceOrgText = AppResource.All;
        public string SelectedSourceOrgText
        {
            get { return _selectedSourceOrgText; }
            set { _selectedSourceOrgText = value; OnPropertyChanged("SelectedSourceOrgText"); }
        }

        private Color _selectedSourceOrgTextColor = Color.Gray;
        public Color SelectedSourceOrgTextColor
        {
            get { return _selectedSourceOrgTextColor; }
            set { _selectedSourceOrgTextColor = value; OnPropertyChanged("SelectedSourceOrgTextColor"); }
        }

        private string _selectedSourceOrgIcon = "fas-chevron-down";
        public string SelectedSourceOrgIcon
        {
            get { return _selectedSourceOrgIcon; }
            set { _selectedSourceOrgIcon = value; OnPropertyChanged("SelectedSourceOrgIcon"); }
        }
        private Color _selectedSourceOrgIconColor = Color.Gray;
        public Color SelectedSourceOrgIconColor
        {
            get { return _selectedSourceOrgIconColor; }
            set { _selectedSourceOrgIconColor = value; OnPropertyChanged("SelectedSourceOrgIconColor"); }
        }

        private ERPOrganization _selectedSourceOrg;
        public ERPOrganization SelectedSourceOrg
        {
            get { return _selectedSourceOrg; }
            set
            {
                _selectedSourceOrg = value;
                OnPropertyChanged("SelectedSourceOrg");
                SelectedSourceOrgText = value != null ? value.OrganizationNameWithAbbv : AppResource.All;
                SelectedSourceOrgTextColor = value != null ? Color.Black : Color.Gray;
                SelectedSourceOrgIcon = value != null ? "fas-times" : "fas-chevron-down";
                SelectedSourceOrgIconColor = value != null ? Color.Red : Color.Gray;
            }
        }


        public ICommand SourceOrgSelectCommand => new Command(() =>
        {
            CheckLoadAndPushSourceOrgSelectPage();
        });

        public ICommand SourceOrgToggleCommand => new Command(() =>
        {
            if (_selectedSourceOrg != null)
            {
                SelectedSourceOrg = null;
            }
            else
            {
                CheckLoadAndPushSourceOrgSelectPage();
            }
        });
        /// <summary>
        /// async void, so callers cannot await it. The organization fetch runs only until one load
        /// succeeds. If it fails, the page is still pushed with whatever _erpOrganizations holds
        /// (null before any success), and the next open tries again.
        /// </summary>
        private async void CheckLoadAndPushSourceOrgSelectPage()
        {
            if (!_orgLoaded)
            {
                await LoadOrganizationAsync();
            }
            var page = new AssetTrackingOrganizationListPage(_erpOrganizations);
            page.OrganizationSelected += SourceOrgSelectedPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void SourceOrgSelectedPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedSourceOrg = e;
        }
        

        private string _selectedTargetOrgText = AppResource.All;
        public string SelectedTargetOrgText
        {
            get { return _selectedTargetOrgText; }
            set { _selectedTargetOrgText = value; OnPropertyChanged("SelectedTargetOrgText"); }
        }

        private Color _selectedTargetOrgTextColor = Color.Gray;
        public Color SelectedTargetOrgTextColor
        {
            get { return _selectedTargetOrgTextColor; }
            set { _selectedTargetOrgTextColor = value; OnPropertyChanged("SelectedTargetOrgTextColor"); }
        }

        private string _selectedTargetOrgIcon = "fas-chevron-down";
        public string SelectedTargetOrgIcon
        {
            get { return _selectedTargetOrgIcon; }
            set { _selectedTargetOrgIcon = value; OnPropertyChanged("SelectedTargetOrgIcon"); }
        }
        private Color _selectedTargetOrgIconColor = Color.Gray;
        public Color SelectedTargetOrgIconColor
        {
            get { return _selectedTargetOrgIconColor; }
            set { _selectedTargetOrgIconColor = value; OnPropertyChanged("SelectedTargetOrgIconColor"); }
        }

        private ERPOrganization _selectedTargetOrg;
        public ERPOrganization SelectedTargetOrg
        {
            get { return _selectedTargetOrg; }
            set
            {
                _selectedTargetOrg = value;
                OnPropertyChanged("SelectedTargetOrg");
                SelectedTargetOrgText = value != null ? value.OrganizationNameWithAbbv : AppResource.All;
                SelectedTargetOrgTextColor = value != null ? Color.Black : Color.Gray;
                SelectedTargetOrgIcon = value != null ? "fas-times" : "fas-chevron-down";
                SelectedTargetOrgIconColor = value != null ? Color.Red : Color.Gray;
            }
        }


        public ICommand TargetOrgSelectCommand => new Command(() =>
        {
            CheckLoadAndPushTargetOrgSelectPage();
        });

        public ICommand TargetOrgToggleCommand => new Command(() =>
        {
            if (_selectedTargetOrg != null)
            {
                SelectedTargetOrg = null;
            }
            else
            {
                CheckLoadAndPushTargetOrgSelectPage();
            }
        });
        /// <summary>
        /// Mirrors the source-organization flow and shares the same cache and loaded flag. Only the
        /// selection handler differs, so it writes SelectedTargetOrg instead.
        /// </summary>
        private async void CheckLoadAndPushTargetOrgSelectPage()
        {
            if(!_orgLoaded)
            {
                await LoadOrganizationAsync();
            }
            var page = new AssetTrackingOrganizationListPage(_erpOrganizations);
            page.OrganizationSelected += TargetOrgSelectedPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        /// <summary>
        /// One list is shared by both organization pickers. It is only assigned on a successful
        /// response, together with _orgLoaded.
        /// </summary>
        private List<ERPOrganization> _erpOrganizations;
        private bool _orgLoaded;
        private async Task LoadOrganizationAsync()
        {
            // IsLoading is shared with the transfer search, so SearchCommand is ignored while
            // organizations are being fetched.
            IsLoading = true;
            var response = await ErpApiServices.GetAssetTrackOrganizationAsync();
            IsLoading = false;
            // A Result of 0 is treated as success. On any other outcome the cache stays unloaded
            // and no error is shown.
            if (response != null && response.Result == 0)
            {
                _orgLoaded = true;
                _erpOrganizations = response.Data;
            }
        }
        private void TargetOrgSelectedPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedTargetOrg = e;
        }

        private DateTime? _transferDateFrom;
        public DateTime? TransferDateFrom
        {
            get { return _transferDateFrom; }
            set { _transferDateFrom = value; OnPropertyChanged("TransferDateFrom");
                // Dates use only the colour cue: black when set, grey when null. There is no icon
                // or text property for them.
                TransferDateFromColor = value != null ? Color.Black : Color.Gray;
            }
        }

        private Color _transferDateFromColor = Color.Gray;
        public Color TransferDateFromColor
        {
            get { return _transferDateFromColor; }
            set { _transferDateFromColor = value; OnPropertyChanged("TransferDateFromColor"); }
        }

        private DateTime? _transferDateTo;
        public DateTime? TransferDateTo
        {
            get { return _transferDateTo; }
            set { _transferDateTo = value; OnPropertyChanged("TransferDateTo");
                TransferDateToColor = value != null ? Color.Black : Color.Gray;
            }
        }

        private Color _transferDateToColor = Color.Gray;
        public Color TransferDateToColor
        {
            get { return _transferDateToColor; }
            set { _transferDateToColor = value; OnPropertyChanged("TransferDateToColor"); }
        }

        public ICommand SearchCommand => new Command(() =>
        {
            // The IsLoading check stops overlapping requests, since the list fetch and the
            // organization fetch both toggle this flag.
            if(IsLoading)
            {//wait loading before next operation
                return;
            }

            // Switches to the result view before the fetch starts, so the list area is visible
            // while IsLoading is true.
            IsFilter = false;
            LoadAssetTransferAsync();
        });

        private ObservableCollection<ERPAssetTransfer> _assetTransferList;
        public ObservableCollection<ERPAssetTransfer> AssetTransferList
        {
            get { return _assetTransferList; }
            set { _assetTransferList = value; OnPropertyChanged("AssetTransferList"); }
        }
        private async void LoadAssetTransferAsync()
        {
            IsLoading = true;
            // Empty filters become "" for type and status codes and null for organization ids and
            // dates. For example, type In with nothing else chosen sends ("I", "", null, null,
            // null, null).
            var response = await ErpApiServices.GetAssetTransferListAsync(SelectedTransferType?.Value ?? "", SelectedTransferStatus?.Value ?? "", SelectedSourceOrg?.Id, SelectedTargetOrg?.Id, TransferDateFrom, TransferDateTo);
            IsLoading = false;

            // Any failed or empty response replaces the list with an empty collection rather than
            // null. Earlier results are therefore discarded instead of kept.
            if (response != null && response.Result == 0 && response.Data != null)
            {
                AssetTransferList = new ObservableCollection<ERPAssetTransfer>(response.Data);
            }
            else
            {
                AssetTransferList = new ObservableCollection<ERPAssetTransfer>();
            }
        }

        /// <summary>
        /// Starts in filter mode with the first type preselected, so the status picker is usable
        /// from the start.
        /// </summary>
        public AssetTransferPageViewModel(bool readOnly = false)
        {
            IsFilter = true;
            // FirstOrDefault picks the "I" entry. Its setter also sets the status icon and
            // background through UpdateTransferStatusIcon.
            SelectedTransferType = _transferTypeList?.FirstOrDefault();
            // The view model only stores this and raises a change notification for binding.
            ReadOnly = readOnly;
        }

        /// <summary>
        /// Clearing sets every filter to null, including the type. This differs from the
        /// constructor, which defaults the type to In.
        /// </summary>
        public ICommand ClearCommand => new Command(() =>
        {
            ClearFilter(); 
        });

        public ICommand FilterToggleCommand => new Command(() =>
        {
            IsFilter = !IsFilter;
        });

        /// <summary>
        /// Adding a transfer reuses the update handler, so after an add the list reloads with the
        /// current filters.
        /// </summary>
        public ICommand AddAssetTransferCommand => new Command(() =>
        {
            var page = new AssetTransferDetailPage();
            page.OnTransferAdded += DetailPage_OnTransferUpdated;
            OnPushPage?.Invoke(this, page);
        });

        public ICommand AssetTransferSelectedCommand => new Command<ERPAssetTransfer>((assetTransfer) => 
        {
            // The chosen transfer and false are passed to the detail page. Saves there come back
            // through OnTransferUpdated.
            var page = new AssetTransferDetailPage(assetTransfer, false);
            page.OnTransferUpdated += DetailPage_OnTransferUpdated;
            OnPushPage?.Invoke(this, page);
        });

        /// <summary>
        /// After an add or update, the view switches to the list and refetches with the filters as
        /// they stand, ignoring the IsLoading guard that SearchCommand uses.
        /// </summary>
        private void DetailPage_OnTransferUpdated(object sender, EventArgs e)
        {
            IsFilter = false;
            LoadAssetTransferAsync();
        }

        private void ClearFilter()
        {
            // Type is cleared first, and its setter already clears the status. Setting the status
            // to null again repeats that and recomputes the status icon with both values null.
            SelectedTransferType = null;
            SelectedTransferStatus = null;
            SelectedSourceOrg = null;
            SelectedTargetOrg = null;
            TransferDateFrom = null;
            TransferDateTo = null;
        }

        /// <summary>
        /// Set once from the constructor argument and exposed for binding.
        /// </summary>
        private bool _readOnly;
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; OnPropertyChanged("ReadOnly"); }
        }


    }
}
