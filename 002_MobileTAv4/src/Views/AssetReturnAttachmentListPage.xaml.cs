/*
 * Shows the attachments of one asset return and lets the user add, open or delete them through
 * ErpApiServices. The constructor stores the return, sets the read-only flag and copies the
 * return's FileDatas into the bound Attachments collection. After a successful add or delete,
 * LoadDetailAsync fetches the return again, replaces its FileDatas and rebuilds Attachments, so
 * the list follows the server after each change. IsLoading is set true for the length of every API
 * call. Add is ignored while it is true, and add and delete are ignored when ReadOnly is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MobileTAv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnAttachmentListPage : ContentPage
    {
        bool _isLoading;
        bool _readOnly;
        ObservableCollection<ERPAssetAttachment> _attachments;
        /// <summary>
        /// The asset return whose Id is sent to the API and whose FileDatas is replaced on each
        /// reload.
        /// </summary>
        ERPAssetReturn _return;
        #region Bindable Properties

        /// <summary>
        /// Each setter raises OnPropertyChanged so bindings against this page, its own
        /// BindingContext, pick up the new value.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnPropertyChanged();
            }
        }
        public ObservableCollection<ERPAssetAttachment> Attachments
        {
            get { return _attachments; }
            set
            {
                _attachments = value;
                OnPropertyChanged();
            }
        }

        #endregion
        #region Commands

        /// <summary>
        /// Each get builds a new Command. The guard reads IsLoading and _readOnly when the command
        /// runs, so a tap during a call or on a read-only page does nothing.
        /// </summary>
        public ICommand AddAttachmentCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && !_readOnly)
                    {
                        AddAttachmenAsync();
                    }
                });
            }
        }
        /// <summary>
        /// Opening an attachment is allowed in read-only mode and is not guarded by IsLoading.
        /// </summary>
        public ICommand AttachmentDetailCommand
        {
            get
            {
                return new Command<ERPAssetAttachment>((attachment) =>
                {
                    GetAttachmentDataAndShowAsync(attachment);
                });
            }
        }
        /// <summary>
        /// Only delete is blocked by _readOnly, and the user is asked to confirm before any API
        /// call is made.
        /// </summary>
        public ICommand AttachmentDeleteCommand
        {
            get
            {
                return new Command<ERPAssetAttachment>((attachment) =>
                {
                    if (_readOnly)
                        return;

                    ConfirmDeleteAsync(attachment);
                });
            }
        }

        /// <summary>
        /// Choosing Cancel leaves the list and the server untouched.
        /// </summary>
        async void ConfirmDeleteAsync(ERPAssetAttachment attachment)
        {
            var confirm = await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAttachment, AppResource.Confirm, AppResource.Cancel);
            if (confirm)
            {
                DeleteAttachmentAsync(attachment.AttachFileId);
            }
        }

        #endregion
        #region Constructor

        public AssetReturnAttachmentListPage(ERPAssetReturn assetReturn, bool readOnly = false)
        {
            InitializeComponent();

            // Moves loading_layout to the top of absLayout's children so it is drawn above the
            // list when visible.
            absLayout.RaiseChild(loading_layout);
            BindingContext = this;
            _return = assetReturn;
            ReadOnly = readOnly;
            BindAttachment();
        }

        #endregion
        #region Methods

        void BindAttachment()
        {
            // A null or empty FileDatas yields an empty collection rather than null. Any non-empty
            // list is copied into a new collection, so the binding never holds FileDatas itself.
            Attachments = _return.FileDatas != null && _return.FileDatas.Count() > 0 ? new ObservableCollection<ERPAssetAttachment>(_return.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
        }
        async void AddAttachmenAsync()
        {
            var result = await Utility.PickFileAsync();

            // A cancelled or failed pick with an empty ErrorMessage ends here with no message.
            if (result.ResultType == FileResultType.Success)
            {
                IsLoading = true;
                var response = await ErpApiServices.AddAssetReturnAttachFile(_return.Id, result.Base64, result.FileName, result.Extension, result.FileSize);
                IsLoading = false;

                // Result 0 counts as success. A null response, or a nonzero Result with an empty
                // Message, shows nothing and does not reload.
                if (response != null && response.Result == 0)
                {
                    await DisplayAlert(AppResource.DailogTitle, AppResource.AddAttachmentSuccess, AppResource.Close);
                    LoadDetailAsync();
                }
                else if (response != null && !string.IsNullOrEmpty(response.Message))
                {
                    await DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
                }
            }
            else if (!string.IsNullOrEmpty(result.ErrorMessage))
            {
                await DisplayAlert(AppResource.DailogTitle, result.ErrorMessage, AppResource.Close);
            }
        }
        /// <summary>
        /// Follows the same pattern as adding: the call runs under IsLoading, then the list is
        /// reloaded from the server on success.
        /// </summary>
        async void DeleteAttachmentAsync(int attachFileId)
        {
            IsLoading = true;
            var response = await ErpApiServices.DeleteAssetReturnAttachFile(attachFileId);
            IsLoading = false;

            if (response != null && response.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAttachmentSuccess, AppResource.Close);
                LoadDetailAsync();
            }
            else if (response != null && !string.IsNullOrEmpty(response.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
            }
        }
        async void LoadDetailAsync()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetReturnDetail(_return.Id);
            IsLoading = false;

            // If the detail call returns null or no Data, the current list is kept unchanged.
            if(result != null && result.Data != null)
            {
                _return.FileDatas = result.Data.FileDatas;
                BindAttachment();
            }
        }
        async void GetAttachmentDataAndShowAsync(ERPAssetAttachment attachment)
        {
            IsLoading = true;
            var response = await ErpApiServices.GetAssetReturnAttachFile(attachment.AttachFileId);
            IsLoading = false;

            if (response != null && response.Result == 0)
            {
                // A successful response with null Data shows nothing.
                if (response.Data != null)
                {
                    // Image extensions open modally in ImagePage. Otherwise ".pdf" is matched
                    // case-insensitively through ToLower, so ".PDF" also opens. A null Extension
                    // matches neither check and falls to the unsupported message.
                    bool result = Utility.IsSupportedImageExtension(response.Data.Extension);
                    if (result)
                    {
                        //show image
                        ImagePage ImagePage = new ImagePage(response.Data.FileData);
                        await Navigation.PushModalAsync(ImagePage);
                    }
                    else if (response.Data.Extension?.ToLower() == ".pdf")
                    {
                        //show pdf
                        await Utility.OpenPDFAsync(response.Data.FileData);
                    }
                    else
                    {
                        await DisplayAlert(AppResource.DailogTitle, string.Format(AppResource.FileExtensionNotSupportedFormat, response.Data.Extension), AppResource.Close);
                    }
                }
            }
            else if (response != null && !string.IsNullOrEmpty(response.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
            }
        }
        #endregion
    }
}
