/*
 * Backs a searchable list of asset write-offs: a filter panel collects budget year, code, a date
 * range, a write-off type and a status. SearchCommand hides the panel and fetches matching records
 * from ErpApiServices into AssetWriteOffList. Type and status are picked on an ERPStatusListPage
 * pushed through OnPushPage, whose StatusSelected event sets the selection, and each selection
 * drives the label text, colors and an icon that becomes a clear button. Adding or opening a
 * write-off pushes a detail page whose add or update event reruns the search with the filters
 * still in place.
 */
using MobileTAv4.Helpers;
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
    public class AssetWriteOffListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// While true, SearchCommand does nothing; the other commands do not check it.
        /// </summary>
        bool _isLoading;
        /// <summary>
        /// True while the filter panel is shown; its setter also switches the page title between
        /// the search title and the list title.
        /// </summary>
        bool _isFilter;
        /// <summary>
        /// Starts with the search title, matching IsFilter being true after construction.
        /// </summary>
        private string _pageTitle = AppResource.SearchAssetWriteOff;

        string _budgetYearText = string.Empty;
        string _code;
        DateTime? _writeOffFromDate = null;
        DateTime? _writeOffToDate = null;
        Color _writeOffFromDateColor = Color.Gray;
        Color _writeOffToDateColor = Color.Gray;

        string _typeText = AppResource.All;
        Color _typeTextColor = Color.Gray;
        string _typeIcon = "fas-chevron-down";
        Color _typeIconColor = Color.Gray;
        /// <summary>
        /// Write-off types offered by the type picker; Name is the text shown and Value is the code
        /// sent with the search.
        /// </summary>
        List<ERPStatus> _typeList = new List<ERPStatus>() {
            new ERPStatus() { Name = AppResource.WriteOffTypeW, Value = "W"},
            new ERPStatus() { Name = AppResource.WriteOffTypeD, Value = "D"},
            new ERPStatus() { Name = AppResource.WriteOffTypeT, Value = "T"},
            new ERPStatus() { Name = AppResource.WriteOffTypeE, Value = "E"}
        };
        ERPStatus _selectedType = null;

        string _statusText = AppResource.All;
        Color _statusTextColor = Color.Gray;
        string _statusIcon = "fas-chevron-down";
        Color _statusIconColor = Color.Gray;
        /// <summary>
        /// Statuses offered by the status picker, with the same Name and Value roles as the type
        /// list.
        /// </summary>
        List<ERPStatus> _statusList = new List<ERPStatus>() {
            new ERPStatus() { Name = AppResource.AssetWriteOffN, Value = "N"},
            new ERPStatus() { Name = AppResource.AssetWriteOffF, Value = "F"},
            new ERPStatus() { Name = AppResource.AssetWriteOffC, Value = "C"},
        };
        ERPStatus _selectedStatus = null;

        /// <summary>
        /// Replaced as a whole after every search rather than edited in place, so bindings see a
        /// new collection each time.
        /// </summary>
        ObservableCollection<ERPAssetWriteOff> _assetWriteOffList;

        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// Opens with the filter panel shown, which also sets the title through IsFilter.
        /// </summary>
        public AssetWriteOffListPageViewModel()
        {
            IsFilter = true;
        }

        public string PageTitle
        {
            get => _pageTitle;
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
            get => _isFilter;
            set
            {
                _isFilter = value;

                PageTitle= value ? AppResource.SearchAssetWriteOff : AppResource.AssetWriteOff;
                OnPropertyChanged(nameof(IsFilter));
            }
        }

        public string BudgetYearText
        {
            get => _budgetYearText;
            set
            {
                _budgetYearText = value;
                OnPropertyChanged(nameof(BudgetYearText));
            }
        }

        /// <summary>
        /// Budget year as an integer for the search; empty or non-numeric text such as "abc" gives
        /// null rather than an error.
        /// </summary>
        public int? GetBudgetYearInt
        {
            get
            {
                if (string.IsNullOrEmpty(_budgetYearText) || !int.TryParse(_budgetYearText, out int number))
                    return null;

                return number;
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public DateTime? WriteOffFromDate
        {
            get => _writeOffFromDate;
            set
            {
                _writeOffFromDate = value;
                OnPropertyChanged(nameof(WriteOffFromDate));

                // Gray marks an empty date and black a chosen one; the color follows every
                // assignment, including ClearFilter setting null.
                WriteOffFromDateColor = value == null ? Color.Gray : Color.Black;
            }
        }

        public Color WriteOffFromDateColor
        {
            get => _writeOffFromDateColor;
            set
            {
                _writeOffFromDateColor = value;
                OnPropertyChanged(nameof(WriteOffFromDateColor));
            }
        }

        public DateTime? WriteOffToDate
        {
            get => _writeOffToDate;
            set
            {
                _writeOffToDate = value;
                OnPropertyChanged(nameof(WriteOffToDate));

                WriteOffToDateColor = value == null ? Color.Gray : Color.Black;
            }
        }

        public Color WriteOffToDateColor
        {
            get => _writeOffToDateColor;
            set
            {
                _writeOffToDateColor = value;
                OnPropertyChanged(nameof(WriteOffToDateColor));
            }
        }

        public string TypeText
        {
            get => _typeText;
            set
            {
                _typeText = value;
                OnPropertyChanged(nameof(TypeText));
            }
        }

        public Color TypeTextColor
        {
            get => _typeTextColor;
            set
            {
                _typeTextColor = value;
                OnPropertyChanged(nameof(TypeTextColor));
            }
        }

        public string TypeIcon
        {
            get => _typeIcon;
            set
            {
                _typeIcon = value;
                OnPropertyChanged(nameof(TypeIcon));
            }
        }

        public Color TypeIconColor
        {
            get => _typeIconColor;
            set
            {
                _typeIconColor = value;
                OnPropertyChanged(nameof(TypeIconColor));
            }
        }

        /// <summary>
        /// Null shows the All label in gray with a chevron-down icon; a chosen type shows its name
        /// in black with a red "fas-times" icon, which TypeToggleCommand treats as a clear button.
        /// </summary>
        public ERPStatus SelectedType
        {
            get => _selectedType;
            set
            {
                _selectedType = value;
                OnPropertyChanged(nameof(SelectedType));

                TypeText = value == null ? AppResource.All : value.Name;
                TypeTextColor = value == null ? Color.Gray : Color.Black;
                TypeIcon = value == null ? "fas-chevron-down" : "fas-times";
                TypeIconColor = value == null ? Color.Gray : Color.Red;
            }
        }

        public ICommand TypeSelectCommand => new Command(() =>
        {
            PushSelectedTypePage();
        });

        /// <summary>
        /// Icon tap: with nothing selected it opens the picker, otherwise it clears the selection
        /// back to All.
        /// </summary>
        public ICommand TypeToggleCommand => new Command(() =>
        {
            if (_selectedType == null)
                PushSelectedTypePage();
            else
                SelectedType = null;
        });

        /// <summary>
        /// Each call builds a new picker page and subscribes to its StatusSelected, so the item
        /// picked there becomes SelectedType.
        /// </summary>
        void PushSelectedTypePage()
        {
            var page = new ERPStatusListPage(AppResource.Type, _typeList);
            page.StatusSelected += SelectTypePage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void SelectTypePage_StatusSelected(object sender, ERPStatus e)
        {
            SelectedType = e;
        }

        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        public Color StatusTextColor
        {
            get => _statusTextColor;
            set
            {
                _statusTextColor = value;
                OnPropertyChanged(nameof(StatusTextColor));
            }
        }

        public string StatusIcon
        {
            get => _statusIcon;
            set
            {
                _statusIcon = value;
                OnPropertyChanged(nameof(StatusIcon));
            }
        }

        public Color StatusIconColor
        {
            get => _statusIconColor;
            set
            {
                _statusIconColor = value;
                OnPropertyChanged(nameof(StatusIconColor));
            }
        }

        /// <summary>
        /// Same display rules as SelectedType, applied to the status label and icon.
        /// </summary>
        public ERPStatus SelectedStatus
        {
            get => _selectedStatus;
            set
            {
                _selectedStatus = value;
                OnPropertyChanged(nameof(SelectedStatus));

                StatusText = value == null ? AppResource.All : value.Name;
                StatusTextColor = value == null ? Color.Gray : Color.Black;
                StatusIcon = value == null ? "fas-chevron-down" : "fas-times";
                StatusIconColor = value == null ? Color.Gray : Color.Red;
            }
        }

        public ICommand StatusSelectCommand => new Command(() =>
        {
            PushSelectedStatusPage();
        });

        /// <summary>
        /// Mirrors TypeToggleCommand: opens the picker when empty, clears the status otherwise.
        /// </summary>
        public ICommand StatusToggleCommand => new Command(() =>
        {
            if (_selectedStatus == null)
                PushSelectedStatusPage();
            else
                SelectedStatus = null;
        });

        void PushSelectedStatusPage()
        {
            var page = new ERPStatusListPage(AppResource.Status, _statusList);
            page.StatusSelected += SelectStatusPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void SelectStatusPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectedStatus = e;
        }

        /// <summary>
        /// The panel is hidden before loading, so the results view shows even if the call fails.
        /// </summary>
        public ICommand SearchCommand => new Command(() =>
        {
            if (IsLoading) return;

            IsFilter = false;
            LoadAssetWriteOffAsync();
        });

        public ICommand ClearCommand => new Command(() =>
        {
            ClearFilter();
        });

        /// <summary>
        /// Only shows or hides the panel; no search runs and the filters are kept.
        /// </summary>
        public ICommand FilterToggleCommand => new Command(() =>
        {
            IsFilter = !IsFilter;
        });

        /// <summary>
        /// Resets every filter to its empty state; each setter also resets its color, label or
        /// icon. The current list stays and no search runs.
        /// </summary>
        void ClearFilter()
        {
            BudgetYearText = string.Empty;
            Code = string.Empty;
            WriteOffFromDate = null;
            WriteOffToDate = null;
            SelectedType = null;
            SelectedStatus = null;
        }

        public ObservableCollection<ERPAssetWriteOff> AssetWriteOffList
        {
            get => _assetWriteOffList;
            set
            {
                _assetWriteOffList = value;
                OnPropertyChanged(nameof(AssetWriteOffList));
            }
        }

        /// <summary>
        /// Missing code, type or status go as empty strings while budget year and dates may stay
        /// null. The list is set from Data only when Result is 0 and Data is present; any other
        /// outcome, including a null result, yields an empty collection, so old rows disappear
        /// after a failed search.
        /// </summary>
        private async void LoadAssetWriteOffAsync()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetWriteOffListAsync(GetBudgetYearInt,
                Code ?? string.Empty, WriteOffFromDate, WriteOffToDate,
                SelectedType?.Value ?? string.Empty, SelectedStatus?.Value ?? string.Empty);
            // Loading is cleared before the result is checked, re-enabling SearchCommand either
            // way.
            IsLoading = false;

            if (result != null && result.Result == 0 && result.Data != null)
            {
                AssetWriteOffList = new ObservableCollection<ERPAssetWriteOff>(result.Data);
            }
            else
            {
                AssetWriteOffList = new ObservableCollection<ERPAssetWriteOff>();
            }
        }

        /// <summary>
        /// A new write-off page reports through OnWriteOffAdded, which is handled by the same
        /// reload used for updates.
        /// </summary>
        public ICommand AddAssetWriteOffCommand => new Command(() =>
        {
            var page = new AssetWriteOffDetailPage();
            page.OnWriteOffAdded += DetailPage_OnWriteOffUpdated;
            OnPushPage?.Invoke(this, page);
        });

        /// <summary>
        /// Opens the tapped write-off; its OnWriteOffUpdated triggers a reload with the current
        /// filters.
        /// </summary>
        public ICommand AssetWriteOffSelectedCommand => new Command<ERPAssetWriteOff>(writeOff =>
        {
            var page = new AssetWriteOffDetailPage(writeOff);
            page.OnWriteOffUpdated += DetailPage_OnWriteOffUpdated;

            OnPushPage?.Invoke(this, page);
        });

        /// <summary>
        /// Closes the filter panel and reruns the search with the filters last entered, so the list
        /// reflects the added or changed write-off.
        /// </summary>
        private void DetailPage_OnWriteOffUpdated(object sender, EventArgs e)
        {
            IsFilter = false;
            LoadAssetWriteOffAsync();
        }
    }
}
