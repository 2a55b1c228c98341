/*
 * Shows the file attachments of one asset write-off record and lets the user open, add or delete
 * them through ErpApiServices. The page is its own BindingContext, and the Attachments list is
 * rebuilt from _writeOff.FileDatas. After a successful add or delete, LoadDetailAsync fetches the
 * write-off detail again, copies its FileDatas into _writeOff and rebinds the list. IsLoading is
 * set while each server call is awaited. Opening an attachment downloads its data and sends it to
 * an image page, the PDF viewer or an unsupported-type message.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffAttachmentListPage : ContentPage
    {
        /// <summary>
        /// Only AddAttachmentCommand checks this flag; the detail and delete commands run whether
        /// or not a call is in progress.
        /// </summary>
        private bool _isLoading;
        private bool _readOnly;
        private ObservableCollection<ERPAssetAttachment> _attachments;

        /// <summary>
        /// The record whose Id keys every server call; LoadDetailAsync replaces its FileDatas after
        /// each change.
        /// </summary>
        private ERPAssetWriteOff _writeOff;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                // The page is the BindingContext, so this notification lets the XAML bindings
                // react, for example to show the loading overlay.
                OnPropertyChanged("IsLoading");
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnPropertyChanged("ReadOnly");
            }
        }

        public ObservableCollection<ERPAssetAttachment> Attachments
        {
            get { return _attachments; }
            set
            {
                _attachments = value;
                OnPropertyChanged("Attachments");
            }
        }

        public ICommand AddAttachmentCommand
        {
            get
            {
                // The guards run when the command executes, not through CanExecute, so the control
                // stays enabled but does nothing while loading or read-only.
                return new Command(() =>
                {
                    if (IsLoading) return;
                    if (_readOnly) return;

                    // This async void call is not awaited, so the command returns before the file
                    // picker finishes.
                    AddAttachmenAsync();
                });
            }
        }

        public ICommand AttachmentDetailCommand
        {
            get
            {
                return new Command<ERPAssetAttachment>((attachment) =>
                {
                    // There is no ReadOnly check here, so attachments can still be viewed when the
                    // page is read-only.
                    GetAttachmentDataAndShowAsync(attachment);
                });
            }
        }

        public ICommand AttachmentDeleteCommand
        {
            get
            {
                return new Command<ERPAssetAttachment>((attachment) =>
                {
                    // Delete is blocked in read-only mode but not while loading.
                    if (_readOnly) return;

                    ConfirmDeleteAsync(attachment);
                });
            }
        }

        private async void ConfirmDeleteAsync(ERPAssetAttachment attachment)
        {            
            var confirm = await DisplayAlert(MobileTAv4.Resources.AppResource.Confirmation, MobileTAv4.Resources.AppResource.ConfirmDeleteAttachment, MobileTAv4.Resources.AppResource.Confirm, MobileTAv4.Resources.AppResource.Cancel);
            if(confirm == true)
            {
                // The delete runs only when the user confirms; Cancel leaves the list unchanged.
                DeleteAttachmentAsync(attachment.AttachFileId);
            }
        }

        public AssetWriteOffAttachmentListPage(ERPAssetWriteOff eRPAssetWriteOff)
        {
            InitializeComponent();

            _writeOff = eRPAssetWriteOff;

            //Set loading control on top
            absLayout.RaiseChild(loading_layout);

            // This is set before ReadOnly and BindAttachment run, so their change notifications
            // reach the bindings.
            BindingContext = this;
            
            ReadOnly = false;
            BindAttachment();
        }

        private void BindAttachment()
        {
            // Null or empty FileDatas gives an empty collection, so the list never binds to null.
            // Each call replaces the whole collection, which is why the Attachments setter raises
            // PropertyChanged.
            Attachments = _writeOff.FileDatas != null && _writeOff.FileDatas.Count() > 0 ?
                new ObservableCollection<ERPAssetAttachment>(_writeOff.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
        }

        private async void AddAttachmenAsync()
        {
            var fileData = await Utility.PickFileAsync();
            // If the pick does not succeed, a message is shown only when ErrorMessage is
            // non-empty; otherwise the method returns silently.
            if (fileData.ResultType == FileResultType.Success)
            {
                IsLoading = true;
                // The file is uploaded as Base64 along with its name, extension and size, against
                // the write-off's Id.
                var result = await ErpApiServices.AddAssetWriteOffAttachFileAsync(_writeOff.Id, fileData.Base64, fileData.FileName, fileData.Extension, fileData.FileSize);
                IsLoading = false;
                // If the result is null, or is a failure with an empty Message, no feedback is
                // shown.
                if (result != null && result.Result == (int)ErpApiResultType.Successful)
                {
                    await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, MobileTAv4.Resources.AppResource.AddAttachmentSuccess, MobileTAv4.Resources.AppResource.Close);
                    // The list is reloaded from the server instead of the new item being inserted
                    // locally.
                    LoadDetailAsync();
                }
                else if (result != null && !string.IsNullOrEmpty(result.Message))
                {
                    await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, result.Message, MobileTAv4.Resources.AppResource.Close);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(fileData.ErrorMessage))
                {
                    await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, fileData.ErrorMessage, MobileTAv4.Resources.AppResource.Close);
                }                
            }
        }

        private async void DeleteAttachmentAsync(int attachFileId)
        {
            IsLoading = true;
            var result = await ErpApiServices.DeleteAssetWriteOffAttachFileAsync(attachFileId);
            IsLoading = false;
            if (result != null && result.Result == (int)ErpApiResultType.Successful)
            {
                await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, MobileTAv4.Resources.AppResource.DeleteAttachmentSuccess, MobileTAv4.Resources.AppResource.Close);
                LoadDetailAsync();
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, result.Message, MobileTAv4.Resources.AppResource.Close);
            }
        }

        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetWriteOffDetailAsync(_writeOff.Id);
            IsLoading = false;
            // If the detail call returns null or no Data, the list keeps its previous contents.
            if (result != null && result.Data != null)
            {
                _writeOff.FileDatas = result.Data.FileDatas;
                BindAttachment();
            }
        }

        private async void GetAttachmentDataAndShowAsync(ERPAssetAttachment attachment)
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetWriteOffAttachFileAsync(attachment.AttachFileId);
            IsLoading = false;
            if (result != null && result.Result == (int)ErpApiResultType.Successful)
            {
                // A successful result with null Data shows nothing.
                if (result.Data != null)
                {
                    // The image test runs first. The PDF test lower-cases the extension, so ".PDF"
                    // also matches, and a null extension fails it and reaches the unsupported
                    // message.
                    if (Utility.IsSupportedImageExtension(result.Data.Extension))
                    {
                        var page = new ImagePage(result.Data.FileData);
                        await Navigation.PushModalAsync(page);
                    }
                    else if (result.Data.Extension?.ToLower() == ".pdf")
                    {
                        await Utility.OpenPDFAsync(result.Data.FileData);
                    }
                    else
                    {
                        await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, string.Format(MobileTAv4.Resources.AppResource.FileExtensionNotSupportedFormat, result.Data.Extension), MobileTAv4.Resources.AppResource.Close);
                    }
                }
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, result.Message, MobileTAv4.Resources.AppResource.Close);
            }
        }
    }
}
