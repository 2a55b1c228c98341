/*
 * Lets the user find assets and add them to a borrow form. A search, typed in or started from a QR
 * scan, asks ErpApiServices for assets for the form's organization. The full result is kept in
 * _AllAssetList and fed into AssetList 20 at a time as the user scrolls, optionally narrowed by
 * FilterText. The selected entries are then sent to AddBorrowFormItemAsync. The view model asks
 * its host to push pages through OnPushPage and reports a successful add through OnAssetAdded.
 * index and isDisplayAll track the paging and are reset whenever the list is reloaded or the
 * filter changes.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileTAv4.ViewModels
{
    public class AssetBorrowFormAddItemsPageViewModel : BaseViewModel
    {
        private bool _isLoading;
        private  string _pageTitle = Resources.AppResource.AssetSearch;
        private ERPAssetBorrowForm _borrowForm;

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
            set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }
        private string _filterText;

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                OnPropertyChanged(nameof(FilterText));
                // Changing the filter restarts paging: the counters are reset, the shown list is
                // emptied and the first chunk of the newly filtered assets is shown.
                isDisplayAll = false;
                index = 0;
                AssetList?.Clear();
                DisplayMoreAssets();
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<ERPAssetSelector> _assetList = new System.Collections.ObjectModel.ObservableCollection<ERPAssetSelector>();
        public System.Collections.ObjectModel.ObservableCollection<ERPAssetSelector> AssetList
        {
            get { return _assetList; }
            set
            {
                _assetList = value;
                OnPropertyChanged(nameof(AssetList));
            }
        }

        public event EventHandler<Page> OnPushPage;

        public event EventHandler OnAssetAdded;

        private List<ERPAsset> _AllAssetList { get; set; }

        /// <summary>
        /// Recomputed on every read. An empty filter returns the whole list; otherwise it keeps
        /// assets whose code or assetSpecBrand contains the text, ignoring case and skipping null
        /// or empty fields. It is null until a load has filled _AllAssetList.
        /// </summary>
        private List<ERPAsset> _FilteredAssetList
        {
            get
            {
                if (string.IsNullOrEmpty(_filterText))
                    return _AllAssetList;

                return _AllAssetList?.Where(x => (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)) ||
                                                (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))).ToList();
            }
        }

        /// <summary>
        /// Number of assets appended by each DisplayMoreAssets call.
        /// </summary>
        private int displayLength = 20;

        #region Search

        private bool _isFilter;

        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;

                // PageTitle follows this flag: AssetSearch while true, AddAssets while false.
                PageTitle = value ? Resources.AppResource.AssetSearch : Resources.AppResource.AddAssets;

                OnPropertyChanged(nameof(IsFilter));
            }
        }

        /// <summary>
        /// Each read of the property builds a new Command instance.
        /// </summary>
        public ICommand FilterToggleCommand { get => new Command(() => IsFilter = !IsFilter); }

        private string _assetCode;

        public string AssetCode
        {
            get { return _assetCode; }
            set
            {
                _assetCode = value;
                OnPropertyChanged(nameof(AssetCode));
            }
        }

        public ICommand QRScanCommand
        {
            get
            {
                return new Command(() =>
                {
                    var assetScanner = new AssetScannerPage();
                    // The page is only shown if the host has subscribed to OnPushPage; otherwise
                    // the scanner is created but never displayed.
                    assetScanner.AssetFounded += AssetScanner_AssetFounded;
                    OnPushPage?.Invoke(this, assetScanner);
                });
            }
        }

        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            // The scanned code becomes the search code, and the search area is closed.
            // LoadData(true) then searches by code only and ignores any AssetNumberGFMIS entered.
            AssetCode = e.code;
            IsFilter = false;
            LoadData(true);
        }

        private string _assetNumberGFMIS;

        public string AssetNumberGFMIS
        {
            get { return _assetNumberGFMIS; }
            set
            {
                _assetNumberGFMIS = value;
                OnPropertyChanged(nameof(AssetNumberGFMIS));
            }
        }

        /// <summary>
        /// Ignored while a load or add is in progress.
        /// </summary>
        public ICommand SearchCommand { get => new Command(() => { if (!_isLoading) { IsFilter = false; LoadData(); } }); }

        public ICommand ClearCommand { get => new Command(ClearFilter); }

        /// <summary>
        /// Clears only the server search fields, not FilterText or the assets already loaded.
        /// </summary>
        private void ClearFilter()
        {
            AssetCode = null;
            AssetNumberGFMIS = null;
        }

        #endregion

        public ICommand AddCommand { get => new Command(() => { if (!_isLoading) AddAssetAsync(); }); }

        public AssetBorrowFormAddItemsPageViewModel(ERPAssetBorrowForm borrowForm)
        {
            // Set through the property so that PageTitle and IsFilter change notifications are
            // raised.
            IsFilter = true;
            _borrowForm = borrowForm;
        }

        public ICommand ViewAssetDetailCommand { get => new Command<ERPAsset>((ERPAsset asset) => OnPushPage?.Invoke(this, new AssetInformationPage(asset, true))); }

        #region LoadData
        private async void LoadData(bool codeOnly = false)
        {
            IsLoading = true;
            // If TransferType is "I", the form's source organization is searched; otherwise the
            // logged-in user's organization is used.
            var result = await ErpApiServices.GetAssetListForBorrowFormAsync(AssetCode,
                codeOnly ? null : AssetNumberGFMIS,
                _borrowForm.TransferType == "I" ? _borrowForm.SourceOrganizationId : ErpApiServices.User.OrganizationId,
                _borrowForm.Id);
            IsLoading = false;

            // A new collection replaces the old one, so earlier selections are dropped before the
            // new results arrive.
            AssetList = new System.Collections.ObjectModel.ObservableCollection<ERPAssetSelector>();
            index = 0;
            isDisplayAll = false;
            // Result 0 counts as success. If a result reports failure, the list is emptied and its
            // message is shown. If the result is null, _AllAssetList keeps its previous content
            // while AssetList stays empty.
            if (result != null && result.Result == 0)
            {
                _AllAssetList = result.Data;
                DisplayMoreAssets();
            }
            else if (result != null)
            {
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, result.Message, Resources.AppResource.Close);
            }
        }

        private int index;
        private bool isDisplayAll;

        /// <summary>
        /// The view calls this as items appear. When the appearing item has the same asset id as
        /// the last shown item, the next chunk is appended.
        /// </summary>
        public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
        {
            var lastAsset = _assetList.LastOrDefault();
            if (lastAsset != null && appearingItem.ERPAsset.id == lastAsset.ERPAsset.id)
            {
                DisplayMoreAssets();
            }
        }

        private void DisplayMoreAssets()
        {
            if (isDisplayAll)
                return;
            // Example with 45 filtered assets: calls add 20, 20 and 5. The fourth call finds
            // nothing and sets isDisplayAll, so later calls return at once until a reset.
            var assets = _FilteredAssetList?.Skip(index).Take(displayLength);

            if (assets != null && assets.Count() > 0)
            {
                assets.ForEach(x => AssetList.Add(new ERPAssetSelector(x, false)));
                index += assets.Count();
            }
            else
            {
                isDisplayAll = true;
            }
        }

        #endregion

        private async void AddAssetAsync()
        {
            // Only items already paged into AssetList can be selected, so assets not yet shown are
            // never sent.
            if (_assetList == null || !_assetList.Any(x => x.IsSelected))
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, Resources.AppResource.PleaseSelectAssetForAdd, Resources.AppResource.Close);
                return;
            }

            IsLoading = true;
            // Sends the asset ids of every selected entry in one request for this form.
            var results = await ErpApiServices.AddBorrowFormItemAsync(_borrowForm.Id, _assetList.Where(x => x.IsSelected).Select(x => x.ERPAsset.id).ToArray());

            IsLoading = false;

            // On success an alert is shown and then OnAssetAdded is raised. A null result, or a
            // failure with an empty message, gives no feedback.
            if (results != null && results.Result == 0)
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, Resources.AppResource.AddAssetSuccess, Resources.AppResource.Close);
                OnAssetAdded?.Invoke(this, EventArgs.Empty);
            }
            else if (results != null && !string.IsNullOrEmpty(results.Message))
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, results.Message, Resources.AppResource.Close);
            }
        }
    }
}
