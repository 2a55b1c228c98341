/*
 * Shows the attachments of one asset change form (a transfer, borrow or return form) and lets the
 * user view, add and delete them through ErpApiServices. Each constructor stores one form and
 * calls BindAttachment, which copies that form's FileDatas into a new Attachments collection for
 * the page's bindings. After an upload or delete succeeds, LoadDetailAsync fetches the form detail
 * again, writes the returned FileDatas back onto the stored form and rebinds, so the list always
 * reflects the server. IsLoading is set to true around each API call and cleared after it.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetChangeFormAttachmentListPage : ContentPage
    {
        /// <summary>
        /// Backing fields for IsLoading and ReadOnly; each setter raises a change notification.
        /// </summary>
        private bool _isLoading = false, _readOnly = false;
        private ObservableCollection<ERPAssetAttachment> _attachments;
        /// <summary>
        /// Each constructor sets exactly one of these three form fields, leaving the other two
        /// null, and every method checks them in the order transfer, borrow, return.
        /// </summary>
        private ERPAssetTransfer _transferForm;
        private ERPAssetBorrowForm _borrowForm;
        private ERPAssetReturnForm _returnForm;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        public ObservableCollection<ERPAssetAttachment> Attachments
        {
            get => _attachments;
            set
            {
                _attachments = value;
                OnPropertyChanged(nameof(Attachments));
            }
        }

        /// <summary>
        /// The getter builds a new Command on each read; the lambda checks IsLoading and _readOnly
        /// when it runs, not when it is created.
        /// </summary>
        public ICommand AddAttachmentCommand => new Command(() =>
        {
            // Taps are ignored while a request is in progress or when the page is read-only.
            if (!IsLoading && !_readOnly)
            {
                AddAttachmenAsync();
            }
        });

        /// <summary>
        /// Viewing an attachment is allowed in read-only mode as well.
        /// </summary>
        public ICommand AttachmentDetailCommand => new Command<ERPAssetAttachment>(attachment =>
        {
            GetAttachmentDataAndShowAsync(attachment);
        });

        public ICommand AttachmentDeleteCommand => new Command<ERPAssetAttachment>(attachment =>
        {
            if (_readOnly)
            {
                return;
            }

            ConfirmDeleteAsync(attachment);
        });

        /// <summary>
        /// The user must confirm in a dialog before DeleteAttachmentAsync is called with the
        /// attachment's AttachFileId.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetAttachment attachment)
        {
            bool confirm = await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAttachment, AppResource.Confirm, AppResource.Cancel);

            if (confirm)
            {
                DeleteAttachmentAsync(attachment.AttachFileId);
            }
        }

        public AssetChangeFormAttachmentListPage(ERPAssetTransfer transfer, bool readOnly = false)
        {
            InitializeComponent();
            // Moves loading_layout to the top of absLayout's children, so it is drawn above the
            // rest of the page.
            absLayout.RaiseChild(loading_layout);

            // The page is its own binding context, so the XAML binds directly to IsLoading,
            // ReadOnly, Attachments and the commands.
            BindingContext = this;
            _transferForm = transfer;
            ReadOnly = readOnly;
            BindAttachment();
        }

        public AssetChangeFormAttachmentListPage(ERPAssetBorrowForm borrowForm, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;
            _borrowForm = borrowForm;
            ReadOnly = readOnly;
            BindAttachment();
        }

        public AssetChangeFormAttachmentListPage(ERPAssetReturnForm returnForm, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;
            _returnForm = returnForm;
            ReadOnly = readOnly;
            BindAttachment();
        }

        private void BindAttachment()
        {
            if (_transferForm != null)
            {
                // A null or empty FileDatas gives an empty collection, so Attachments is not null
                // after binding a stored form. A new collection replaces the old one, and the
                // setter notifies bindings.
                Attachments = (_transferForm.FileDatas != null && _transferForm.FileDatas.Count() > 0) ? new ObservableCollection<ERPAssetAttachment>(_transferForm.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
            }
            else if (_borrowForm != null)
            {
                Attachments = (_borrowForm.FileDatas != null && _borrowForm.FileDatas.Count() > 0) ? new ObservableCollection<ERPAssetAttachment>(_borrowForm.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
            }
            else if (_returnForm != null)
            {
                Attachments = (_returnForm.FileDatas != null && _returnForm.FileDatas.Count() > 0) ? new ObservableCollection<ERPAssetAttachment>(_returnForm.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
            }
        }

        private async void AddAttachmenAsync()
        {
            // The form id is taken from whichever form is stored; if none is stored, the method
            // returns before the file picker opens.
            int assetChangeFormId;

            if (_transferForm != null)
            {
                assetChangeFormId = _transferForm.Id;
            }
            else if (_borrowForm != null)
            {
                assetChangeFormId = _borrowForm.Id;
            }
            else if (_returnForm != null)
            {
                assetChangeFormId = _returnForm.Id;
            }
            else
            {
                return;
            }

            FileResultData result = await Utility.PickFileAsync();

            // Only a successful pick leads to an upload; on any other result the picker's error
            // message is shown if it has one.
            if (result.ResultType == FileResultType.Success)
            {
                IsLoading = true;

                // The picked file is sent as Base64 along with its name, extension and size, tied
                // to the form id.
                ErpApiResult<object> res = await ErpApiServices.PostAssetChangeFormAttachFile(assetChangeFormId, result.Base64, result.FileName, result.Extension, result.FileSize);

                IsLoading = false;

                // A Result of 0 counts as success. The list is then reloaded from the server
                // instead of being updated locally. A null response shows no message.
                if (res != null && res.Result == 0)
                {
                    await DisplayAlert(AppResource.DailogTitle, AppResource.AddAttachmentSuccess, AppResource.Close);
                    LoadDetailAsync();
                }
                else
                {
                    if (res != null && !string.IsNullOrEmpty(res.Message))
                    {
                        await DisplayAlert(AppResource.DailogTitle, res.Message, AppResource.Close);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    await DisplayAlert(AppResource.DailogTitle, result.ErrorMessage, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Deletes the attachment on the server by its AttachFileId and, on success, reloads the
        /// list the same way an upload does.
        /// </summary>
        private async void DeleteAttachmentAsync(int attachFileId)
        {
            IsLoading = true;

            ErpApiResult<object> res = await ErpApiServices.DeleteAssetChangeFormAttachFile(attachFileId);

            IsLoading = false;

            if (res != null && res.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAttachmentSuccess, AppResource.Close);
                // This runs after the success alert is dismissed and is not awaited, so the list
                // refreshes after this method has returned.
                LoadDetailAsync();
            }
            else
            {
                if (res != null && !string.IsNullOrEmpty(res.Message))
                {
                    await DisplayAlert(AppResource.DailogTitle, res.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Refetches the detail of the stored form and copies only its FileDatas onto the stored
        /// object. If the response or its Data is null, the current list stays unchanged.
        /// </summary>
        private async void LoadDetailAsync()
        {
            if (_transferForm != null)
            {
                IsLoading = true;

                ErpApiResult<ERPAssetTransfer> result = await ErpApiServices.GetAssetTransferFormDetail(_transferForm.Id);

                IsLoading = false;

                if (result != null && result.Data != null)
                {
                    _transferForm.FileDatas = result.Data.FileDatas;

                    BindAttachment();
                }
            }
            else if (_borrowForm != null)
            {
                IsLoading = true;

                ErpApiResult<ERPAssetBorrowForm> result = await ErpApiServices.GetAssetBorrowDetailAsync(_borrowForm.Id);

                IsLoading = false;

                if (result != null && result.Data != null)
                {
                    _borrowForm.FileDatas = result.Data.FileDatas;

                    BindAttachment();
                }
            }
            else if (_returnForm != null)
            {
                IsLoading = true;

                ErpApiResult<ERPAssetReturnForm> result = await ErpApiServices.GetAssetReturnFormDetailAsync(_returnForm.Id);

                IsLoading = false;

                if (result != null && result.Data != null)
                {
                    _returnForm.FileDatas = result.Data.FileDatas;

                    BindAttachment();
                }
            }
        }

        /// <summary>
        /// Downloads the attachment content by AttachFileId and opens it according to its
        /// extension.
        /// </summary>
        private async void GetAttachmentDataAndShowAsync(ERPAssetAttachment attachment)
        {
            IsLoading = true;

            ErpApiResult<ERPAssetAttachmentData> result = await ErpApiServices.GetAssetChangeFormAttachFile(attachment.AttachFileId);

            IsLoading = false;

            // A success result with null Data shows nothing at all; a failure shows the server
            // message only when it is not empty.
            if (result != null && result.Result == 0)
            {
                if (result.Data != null)
                {
                    // Supported image types open in an ImagePage pushed modally; the test for
                    // supported extensions is done in Utility.
                    if (Utility.IsSupportedImageExtension(result.Data.Extension))
                    {
                        var imagePage = new ImagePage(result.Data.FileData);
                        await Navigation.PushModalAsync(imagePage);
                    }
                    else if (result.Data.Extension?.ToLower() == ".pdf")
                    {
                        // The ".pdf" check above uses ToLower, so ".PDF" also opens here; a null
                        // extension falls through to the unsupported-format alert.
                        await Utility.OpenPDFAsync(result.Data.FileData);
                    }
                    else
                    {
                        // The extension is inserted into the localized
                        // FileExtensionNotSupportedFormat message.
                        await DisplayAlert(AppResource.DailogTitle, string.Format(AppResource.FileExtensionNotSupportedFormat, result.Data.Extension), AppResource.Close);
                    }
                }
            }
            else
            {
                if (result != null && !string.IsNullOrEmpty(result.Message))
                {
                    await DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }
    }
}
