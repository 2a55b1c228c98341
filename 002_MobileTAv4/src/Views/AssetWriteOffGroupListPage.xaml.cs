/*
 * Shows the groups of one asset write-off as a bound list and lets the user open, add or delete
 * them, pushing a detail page to add or edit a group. The page is its own binding context, and
 * Groups is rebuilt from the write-off's GroupDatas by BindGroup. A detail page's added or updated
 * event, a successful delete and a successful attachment upload all lead to LoadDetailAsync. It
 * refetches the write-off from the server, copies its groups back and rebinds. IsLoading is raised
 * around each server call, and ReadOnly blocks adding and deleting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Localize = MobileTAv4.Resources.AppResource;
using ErpModel = MobileTAv4.Models.CyraRo;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffGroupListPage : ContentPage
    {
        /// <summary>
        /// Set true before each ErpApiServices call and false when it returns; the setter raises
        /// change notification so bound views follow it.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _readOnly;
        /// <summary>
        /// The add and delete commands read the backing field; the constructor sets it to false.
        /// </summary>
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        private ObservableCollection<ERPAssetWriteOffGroupData> _groups;
        /// <summary>
        /// The collection is replaced as a whole rather than edited in place, so this setter's
        /// notification is what refreshes the bound list.
        /// </summary>
        public ObservableCollection<ERPAssetWriteOffGroupData> Groups
        {
            get => _groups;
            set
            {
                _groups = value;
                OnPropertyChanged(nameof(Groups));
            }
        }

        /// <summary>
        /// A new Command is built on every get. It does nothing while a request is running or the
        /// page is read-only; otherwise it pushes a detail page for a new group under this
        /// write-off, and the page's added event reloads the list.
        /// </summary>
        public ICommand AddGroupCommand => new Xamarin.Forms.Command(() =>
        {
            if (!IsLoading && !_readOnly)
            {
                if (_readOnly)
                {
                    return;
                }
                AssetWriteOffGroupDetailPage assetWriteOffGroupDetailPage = new AssetWriteOffGroupDetailPage(_writeOff.Id);
                assetWriteOffGroupDetailPage.OnWriteOffGroupAdded += DetailPage_OnWriteOffGroupUpdated;
                Navigation.PushAsync(assetWriteOffGroupDetailPage);
            }
        });

        /// <summary>
        /// Opens the tapped group for editing without checking ReadOnly; the detail page's updated
        /// event reloads the list.
        /// </summary>
        public ICommand GroupDetailCommand => new Xamarin.Forms.Command<ERPAssetWriteOffGroupData>(group =>
        {
            AssetWriteOffGroupDetailPage assetWriteOffGroupDetailPage = new AssetWriteOffGroupDetailPage(_writeOff.Id, group);

            assetWriteOffGroupDetailPage.OnWriteOffGroupUpdated += DetailPage_OnWriteOffGroupUpdated;
            Navigation.PushAsync(assetWriteOffGroupDetailPage);
        });

        /// <summary>
        /// Shared by the add and edit events so that both refetch the groups from the server.
        /// </summary>
        private void DetailPage_OnWriteOffGroupUpdated(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }

        public ICommand GroupDeleteCommand => new Xamarin.Forms.Command<ERPAssetWriteOffGroupData>(group =>
        {
            // Read-only pages skip the confirmation dialog entirely.
            if (_readOnly)
            {
                return;
            }
            ConfirmDeleteAsync(group);
        });

        private async void ConfirmDeleteAsync(ERPAssetWriteOffGroupData group)
        {
            // Only a confirming answer, where DisplayAlert returns true, goes on to the server
            // delete.
            if (await DisplayAlert(Localize.Confirmation, Localize.ComfirmDeleteAssetWriteOffGroup, Localize.Confirm, Localize.Cancel))
            {
                DeleteGroupAsync(group.Id);
            }
        }

        private ERPAssetWriteOff _writeOff;
        public AssetWriteOffGroupListPage(ERPAssetWriteOff eRPAssetWriteOff)
        {
            InitializeComponent();
            _writeOff = eRPAssetWriteOff;
            // Puts the loading overlay in front of the other children of the absolute layout so it
            // covers the list when shown.
            absLayout.RaiseChild(loading_layout);
            // Bindings in the markup resolve against this page's own properties and commands.
            BindingContext = this;

            ReadOnly = false;

            BindGroup();
        }

        private void BindGroup()
        {
            // A null or empty GroupDatas gives an empty collection, so the list is never bound to
            // null.
            Groups = _writeOff.GroupDatas != null && _writeOff.GroupDatas.Count() > 0 ? new ObservableCollection<ERPAssetWriteOffGroupData>(_writeOff.GroupDatas) : new ObservableCollection<ERPAssetWriteOffGroupData>();
        }

        private async void AddAttachmenAsync()
        {
            FileResultData fileResult = await Utility.PickFileAsync();
            // A pick that fails without an error message ends here with no dialog.
            if (fileResult.ResultType == FileResultType.Success)
            {
                IsLoading = true;
                ErpApiResult<object> result = await ErpApiServices.AddAssetWriteOffAttachFileAsync(
                    _writeOff.Id,
                    fileResult.Base64,
                    fileResult.FileName,
                    fileResult.Extension,
                    fileResult.FileSize);
                IsLoading = false;
                // A Result of 0 counts as success; a null result, or a failure with no message,
                // shows nothing.
                if (result != null && result.Result == 0)
                {
                    await DisplayAlert(Localize.DailogTitle, Localize.AddAttachmentSuccess, Localize.Close);
                    LoadDetailAsync();
                }
                else if (result != null && !string.IsNullOrEmpty(result.Message))
                {
                    await DisplayAlert(Localize.DailogTitle, result.Message, Localize.Close);
                }
            }
            else if (!string.IsNullOrEmpty(fileResult.ErrorMessage))
            {
                await DisplayAlert(Localize.DailogTitle, fileResult.ErrorMessage, Localize.Close);
            }
        }

        private async void DeleteGroupAsync(int id)
        {
            IsLoading = true;
            var result = await ErpApiServices.DeleteAssetWriteOffGroupAsync(id);
            IsLoading = false;
            // Same success rule as the upload: 0 shows the success dialog and reloads, and
            // anything else shows only a non-empty server message.
            if (result != null && result.Result == 0)
            {
                await DisplayAlert(Localize.DailogTitle, Localize.DeleteAssetWriteOffGroupSuccessfully, Localize.Close);
                LoadDetailAsync();
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(Localize.DailogTitle, result.Message, Localize.Close);
            }
        }

        private async void LoadDetailAsync()
        {
            IsLoading = true;
            // The whole write-off detail is fetched by its Id, but only its groups are used below.
            var result = await ErpApiServices.GetAssetWriteOffDetailAsync(_writeOff.Id);
            IsLoading = false;
            // A null result or null Data leaves the current list unchanged.
            if (result != null && result.Data != null)
            {
                // The rest of _writeOff keeps its local values; only GroupDatas is taken from the
                // server copy.
                _writeOff.GroupDatas = result.Data.GroupDatas;
                BindGroup();
            }
        }
    }
}
