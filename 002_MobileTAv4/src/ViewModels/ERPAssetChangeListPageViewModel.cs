/*
 * Shows the change history of one asset and opens a detail page for a selected entry. The
 * constructor stores the asset's id, code and spec, then starts loading the history from
 * ErpApiServices. That load fills AssetChangeLists and sets IsLoading around the call. Selecting
 * an entry picks a detail page from the entry's ChangeType and the user's ERP role flags on App,
 * and hands that page to whoever listens to OnPushPage. It also subscribes to the page's update
 * event, so any update there reloads the history.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using MobileTAv4.Views;

namespace MobileTAv4.ViewModels
{
    public class ERPAssetChangeListPageViewModel : BaseViewModel
    {
        private string _pageTitle = AppResource.AssetChange;
        private ObservableCollection<ERPAssetChange> _assetChangeLists;
        private bool _isLoading;
        private int? _assetId;
        private string _assetCode;
        private string _assetSpec;

        /// <summary>
        /// Raised with the detail page to show, since the view model does no navigation itself;
        /// with no subscriber, a selection opens nothing.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnAssetUpdated;

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public ObservableCollection<ERPAssetChange> AssetChangeLists
        {
            get => _assetChangeLists;
            set
            {
                _assetChangeLists = value;
                OnPropertyChanged(nameof(AssetChangeLists));
            }
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public int? AssetId
        {
            get => _assetId;
            set
            {
                _assetId = value;
                OnPropertyChanged(nameof(AssetId));
            }
        }

        public string AssetCode
        {
            get => _assetCode;
            set
            {
                _assetCode = value;
                OnPropertyChanged(nameof(AssetCode));
            }
        }

        public string AssetSpec
        {
            get => _assetSpec;
            set
            {
                _assetSpec = value;
                OnPropertyChanged(nameof(AssetSpec));
            }
        }

        /// <summary>
        /// The arguments go straight into the backing fields, so no PropertyChanged fires for them,
        /// and they are set before the load below reads _assetId.
        /// </summary>
        public ERPAssetChangeListPageViewModel(int AssetId, string AssetCode, string AssetSpec)
        {
            _assetId = AssetId;
            _assetCode = AssetCode;
            _assetSpec = AssetSpec;

            // The load is started without awaiting, so it runs synchronously up to the service
            // call and IsLoading is already true when the constructor returns.
            LoadAssetHistoryAsync();
        }

        /// <summary>
        /// Because it is async void, callers cannot await it. Each call queries the service again
        /// for _assetId and replaces the whole list.
        /// </summary>
        private async void LoadAssetHistoryAsync()
        {
            IsLoading = true;
            var assetListApiResult = await ErpApiServices.GetAssetChangeListAsyncAsync(_assetId);
            // IsLoading is cleared before the result is checked, so the indicator turns off on
            // both success and failure.
            IsLoading = false;

            // A Result of 0 with non-null Data counts as success. Any other outcome shows an empty
            // list instead of keeping the previous entries.
            if (assetListApiResult.Result == 0 && assetListApiResult.Data != null)
            {
                // Assigning a new collection, rather than editing the old one, raises
                // PropertyChanged for AssetChangeLists so the bound list picks it up.
                AssetChangeLists = new ObservableCollection<ERPAssetChange>(assetListApiResult.Data);
            }
            else
            {
                AssetChangeLists = new ObservableCollection<ERPAssetChange>();
            }
        }

        /// <summary>
        /// The getter builds a new Command on every read. Branches are tested in order and the
        /// first match wins. An entry whose ChangeType has no branch, or whose role check fails,
        /// does nothing. For example, a user who is only an asset officer gets a borrow-form page
        /// with true as the second argument for ChangeType 1, and a requisition page with false for
        /// ChangeType 6.
        /// </summary>
        public ICommand AssetSelectedCommand => new Command<ERPAssetChange>((assetChange) =>
        {

            if ((App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector || App.IsERPGeneralDirector) &&
                assetChange.ChangeType == 1)
            {
                // The second argument is true only when the user is neither ERP admin nor unit
                // admin.
                var detailPage = new AssetBorrowFormDetailPage(
                    assetChange.LinkId,
                    !(App.IsERPAdmin || App.IsERPUnitAdmin));
                detailPage.OnBorrowFormUpdated += DetailPage_OnBorrowFormUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
            else if ((App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector || App.IsERPGeneralDirector) &&
                assetChange.ChangeType == 2)
            {
                var detailPage = new AssetReturnFormDetailPage(
                    assetChange.LinkId,
                    !(App.IsERPAdmin || App.IsERPUnitAdmin));
                detailPage.OnReturnFormUpdated += DetailPage_OnReturnFormUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
            else if ((App.IsERPAdmin || App.IsERPUnitAdmin ||  App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector) &&
                assetChange.ChangeType == 3)
            {
                var detailPage = new AssetTransferDetailPage(
                    assetChange.LinkId,
                    !(App.IsERPAdmin || App.IsERPUnitAdmin));
                detailPage.OnTransferUpdated += DetailPage_OnTransferUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
            
            else if ((App.IsERPAdmin || App.IsERPAssetOfficer) &&
                    assetChange.ChangeType == 4)
            {
                var detailPage = new AssetWriteOffDetailPage(
                    assetChange.LinkId);
                detailPage.OnWriteOffUpdated += DetailPage_OnWriteOffUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
            else if ((App.IsERPAdmin || App.IsERPAssetOfficer) &&
                    assetChange.ChangeType == 5)
            {
                var detailPage = new AssetWriteOffDetailPage(
                    assetChange.LinkId);
                detailPage.OnWriteOffUpdated += DetailPage_OnWriteOffUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
            else if ((App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector ) &&
                assetChange.ChangeType == 6)
            {
                // This flag is computed from admin and asset officer, unlike the other pages,
                // which use admin and unit admin.
                var detailPage = new AssetRequisitionDetailPage(
                    assetChange.LinkId,
                    !(App.IsERPAdmin || App.IsERPAssetOfficer));
                // A handler is attached to each new page this view model creates and is not
                // detached here.
                detailPage.OnRequisitionAdded += DetailPage_OnRequisitionUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
            else if ((App.IsERPAdmin || App.IsERPUnitAdmin || App.IsERPAssetOfficer || App.IsERPDivisionDirector || App.IsERPOrganizationDirector) &&
                    assetChange.ChangeType == 7)
            {
                var detailPage = new AssetReturnDetailPage(
                    assetChange.LinkId, 
                    !(App.IsERPAdmin || App.IsERPUnitAdmin));
                detailPage.OnReturnUpdated += DetailPage_OnReturnUpdated;
                OnPushPage?.Invoke(this, detailPage);
            }
        });

        /// <summary>
        /// Each update handler reloads the full history so the list reflects changes made on the
        /// detail page.
        /// </summary>
        private void DetailPage_OnBorrowFormUpdated(object sender, EventArgs e)
        {
            LoadAssetHistoryAsync();
        }

        private void DetailPage_OnReturnFormUpdated(object sender, EventArgs e)
        {
            LoadAssetHistoryAsync();
        }
        private void DetailPage_OnTransferUpdated(object sender, EventArgs e)
        {
            LoadAssetHistoryAsync();
        }
        private void DetailPage_OnWriteOffUpdated(object sender, EventArgs e)
        {
            LoadAssetHistoryAsync();
        }

        private void DetailPage_OnRequisitionUpdated(object sender, EventArgs e)
        {
            LoadAssetHistoryAsync();
        }
        private void DetailPage_OnReturnUpdated(object sender, EventArgs e)
        {
            LoadAssetHistoryAsync();
        }
    }
}
