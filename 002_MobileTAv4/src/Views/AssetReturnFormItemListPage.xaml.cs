/*
 * Shows the items of an asset return form and lets the user add, delete or open them. The page is
 * its own binding source, and BindAsset rebuilds Assets from the form's ItemDatas, first in the
 * constructor and again after each reload. Adding pushes an add-items page whose OnAssetAdded
 * event triggers LoadDetailAsync. Deleting asks for confirmation, calls the delete API, then
 * reloads on success. Each reload copies the server's items into the shared form object and raises
 * OnItemUpdated for whoever created the page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormItemListPage : ContentPage
    {
        /// <summary>
        /// The commands read these fields directly rather than going through the properties.
        /// </summary>
        private bool _isLoading, _readOnly;
        private ObservableCollection<ERPAssetReturnFormItemData> _assets;
        private ERPAssetReturnForm _returnForm;

        /// <summary>
        /// Raised at the end of every LoadDetailAsync, including when the fetch returned no data.
        /// </summary>
        public event EventHandler OnItemUpdated;

        #region Properties

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                this.OnPropertyChanged(nameof(IsLoading));
            }
        }

        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                this.OnPropertyChanged(nameof(ReadOnly));
            }
        }

        public ObservableCollection<ERPAssetReturnFormItemData> Assets
        {
            get
            {
                return _assets;
            }
            set
            {
                _assets = value;
                this.OnPropertyChanged(nameof(Assets));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new Command is built on every get. Taps are ignored while loading or read-only, so
        /// another add page cannot be pushed during a reload.
        /// </summary>
        public System.Windows.Input.ICommand AddAssetCommand
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    if (!_isLoading && !_readOnly)
                    {
                        var addAssetPage = new AssetReturnFormAddItemsPage(_returnForm);
                        addAssetPage.OnAssetAdded += AddAssetPage_OnAssetAdded;
                        Navigation.PushAsync(addAssetPage);
                    }
                });
            }
        }

        /// <summary>
        /// Unlike AddAssetCommand, this guard checks only ReadOnly, not IsLoading.
        /// </summary>
        public System.Windows.Input.ICommand AssetDeleteCommand
        {
            get
            {
                return new Xamarin.Forms.Command<ERPAssetReturnFormItemData>((asset) =>
                {
                    if (_readOnly)
                    {
                        return;
                    }

                    ConfirmDeleteAsync(asset);
                });
            }
        }

        public System.Windows.Input.ICommand ViewAssetDetailCommand
        {
            get
            {
                // No ReadOnly check here, so details stay viewable on a read-only form.
                return new Xamarin.Forms.Command<ERPAssetReturnFormItemData>((asset) =>
                {
                    Navigation.PushAsync(new AssetInformationPage(asset.AssetCode, true));
                });
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Subscribed once per pushed add page. It reloads the whole form from the server instead
        /// of appending the new item locally.
        /// </summary>
        private void AddAssetPage_OnAssetAdded(object sender, System.EventArgs e)
        {
            LoadDetailAsync();
        }

        /// <summary>
        /// async void, so the command fires and forgets. The delete runs only when the user picks
        /// Confirm.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetReturnFormItemData asset)
        {
            var confirm = await this.DisplayAlert(MobileTAv4.Resources.AppResource.Confirmation, MobileTAv4.Resources.AppResource.ConfirmDeleteAsset, MobileTAv4.Resources.AppResource.Confirm, MobileTAv4.Resources.AppResource.Cancel);

            if (confirm)
            {
                DeleteAssetAsync(asset.AssetId);
            }
        }

        #endregion

        public AssetReturnFormItemListPage(ERPAssetReturnForm returnForm, bool readOnly = false)
        {
            InitializeComponent();
            // Puts the loading overlay above the other children of the absolute layout.
            absLayout.RaiseChild(loading_layout);

            // Bindings resolve against this page's own properties and commands.
            BindingContext = this;
            // Must be set before BindAsset, which reads _returnForm.
            _returnForm = returnForm;
            ReadOnly = readOnly;

            BindAsset();
        }

        private void BindAsset()
        {
            // A null or empty ItemDatas gives an empty collection, so Assets is never null after
            // construction. Each call replaces the collection, and the setter raises change
            // notification.
            if (_returnForm.ItemDatas != null && _returnForm.ItemDatas.Count() > 0)
            {
                Assets = new ObservableCollection<ERPAssetReturnFormItemData>(_returnForm.ItemDatas);
            }
            else
            {
                Assets = new ObservableCollection<ERPAssetReturnFormItemData>();
            }
        }

        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;
            var deleteResp = await ErpApiServices.DeleteReturnFormItemAsync(_returnForm.Id, assetId);
            IsLoading = false;

            // Result 0 counts as success: alert, then reload. A null response, or a failure with
            // no message, shows nothing.
            if (deleteResp != null &&  deleteResp.Result == 0)
            {
                await this.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, MobileTAv4.Resources.AppResource.DeleteAssetSuccess, MobileTAv4.Resources.AppResource.Close);
                LoadDetailAsync();
            }
            else if (deleteResp != null && !string.IsNullOrEmpty(deleteResp.Message))
            {
                await this.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, deleteResp.Message, MobileTAv4.Resources.AppResource.Close);
            }
        }

        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var returnResp = await ErpApiServices.GetAssetReturnFormDetailAsync(_returnForm.Id);
            IsLoading = false;

            // On a null response or null Data the list is left as it was.
            if (returnResp != null && returnResp.Data != null)
            {
                // Updates the caller's form object in place, so the caller sees the fresh items
                // too.
                _returnForm.ItemDatas = returnResp.Data.ItemDatas;
                BindAsset();
            }

            OnItemUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
