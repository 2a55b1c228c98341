/*
 * Lists the attachments of one asset requisition and lets the user add, view and delete them
 * through ERP API calls. The page is its own binding context, so the XAML binds to its commands
 * and to the IsLoading, ReadOnly and Attachments properties. Adding and deleting call the API and
 * then reload the requisition detail, which replaces FileDatas and rebuilds Attachments. Viewing
 * fetches the file data and opens images in a modal page and PDFs through a helper. ReadOnly
 * blocks adding and deleting but not viewing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Resources;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetRequisitionAttachmentListPage : ContentPage
    {
        /// <summary>
        /// Set to true around each API call and raises change notification so bound views can
        /// react; AddAttachmentCommand also checks it to ignore taps while a call is running.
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
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        /// <summary>
        /// BindAttachment replaces this collection rather than editing it, so the setter's
        /// notification is what refreshes the bound list.
        /// </summary>
        private ObservableCollection<ERPAssetAttachment> _attachments;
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
        /// LoadDetailAsync overwrites the FileDatas of this requisition, and BindAttachment reads
        /// it back from here.
        /// </summary>
        private ERPAssetRequisition _requisition;

        /// <summary>
        /// Each get builds a new Command, and the lambda starts AddAttachmenAsync without awaiting
        /// it.
        /// </summary>
        public ICommand AddAttachmentCommand => new Command(() =>
        {
            if (!IsLoading && !_readOnly)
            {
                AddAttachmenAsync();
            }
        });

        /// <summary>
        /// Not gated by ReadOnly or IsLoading, so attachments can still be opened on a read-only
        /// page.
        /// </summary>
        public ICommand AttachmentDetailCommand => new Command<ERPAssetAttachment>((attachment) =>
        {
            GetAttachmentDataAndShowAsync(attachment);
        });

        public ICommand AttachmentDeleteCommand => new Command<ERPAssetAttachment>((attachment) =>
        {
            if (_readOnly)
                return;

            ConfirmDeleteAsync(attachment);
        });

        /// <summary>
        /// Deletion runs only after the user confirms; choosing Cancel leaves everything unchanged.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetAttachment attachment)
        {
            if (await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAttachment, 
                AppResource.Confirm, AppResource.Cancel))
            {
                DeleteAttachmentAsync(attachment.AttachFileId);
            }
        }

        public AssetRequisitionAttachmentListPage(ERPAssetRequisition requisition, bool readOnly = false)
        {
            InitializeComponent();
            // Moves the loading layout above the other children of absLayout so that it draws on
            // top of them.
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;

            _requisition = requisition;
            ReadOnly = readOnly;
            BindAttachment();
        }

        private void BindAttachment()
        {
            // A null or empty FileDatas gives an empty collection, so the binding never receives
            // null.
            Attachments = _requisition.FileDatas != null && _requisition.FileDatas.Count() > 0
                ? new ObservableCollection<ERPAssetAttachment>(_requisition.FileDatas)
                : new ObservableCollection<ERPAssetAttachment>();
        }

        private async void AddAttachmenAsync()
        {
            var fileResultData = await Utility.PickFileAsync();
            // Only a Success result uploads; any other result shows the picker's error message if
            // it has one, and nothing otherwise.
            if (fileResultData.ResultType == FileResultType.Success)
            {
                IsLoading = true;
                var erpResult = await ErpApiServices.AddRequisitionAttachmentAsync(_requisition.Id, 
                    fileResultData.Base64, fileResultData.FileName, fileResultData.Extension, fileResultData.FileSize);
                IsLoading = false;

                // A Result of 0 counts as success, and the list is then reloaded from the server
                // instead of being updated locally. A null response, or a failure without a
                // message, shows nothing.
                if (erpResult != null && erpResult.Result == 0)
                {
                    await DisplayAlert(AppResource.DailogTitle, AppResource.AddAttachmentSuccess, AppResource.Close);
                    LoadDetailAsync();
                }
                else if (erpResult != null && !string.IsNullOrEmpty(erpResult.Message))
                {
                    await DisplayAlert(AppResource.DailogTitle, erpResult.Message, AppResource.Close);
                }
            }
            else if (!string.IsNullOrEmpty(fileResultData.ErrorMessage))
            {
                await DisplayAlert(AppResource.DailogTitle, fileResultData.ErrorMessage, AppResource.Close);
            }
        }

        private async void DeleteAttachmentAsync(int attachFileId)
        {
            IsLoading = true;
            var erpResult = await ErpApiServices.DeleteRequisitionAttachmentAsync(attachFileId);
            IsLoading = false;

            if (erpResult != null && erpResult.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAttachmentSuccess, AppResource.Close);
                // Reloads so the removed attachment leaves the list; a failure keeps the current
                // list.
                LoadDetailAsync();
            }
            else if (erpResult != null && !string.IsNullOrEmpty(erpResult.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, erpResult.Message, AppResource.Close);
            }
        }

        /// <summary>
        /// Fetches the requisition again and copies its FileDatas only when the response carries
        /// Data; a null response leaves the displayed list as it was.
        /// </summary>
        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var erpResult = await ErpApiServices.GetAssetRequisitionDetailAsync(_requisition.Id);
            IsLoading = false;

            if (erpResult != null && erpResult.Data != null)
            {
                _requisition.FileDatas = erpResult.Data.FileDatas;
                BindAttachment();
            }
        }

        private async void GetAttachmentDataAndShowAsync(ERPAssetAttachment attachment)
        {
            IsLoading = true;
            var erpResult = await ErpApiServices.GetRequisitionAttachmentAsync(attachment.AttachFileId);
            IsLoading = false;

            // A success whose Data is null shows nothing.
            if (erpResult != null && erpResult.Result == 0)
            {
                if (erpResult.Data != null)
                {
                    // Image extensions open in a modal ImagePage. The PDF check lowercases the
                    // extension first, so ".PDF" also matches. Any other extension shows the
                    // unsupported-format message.
                    if (Utility.IsSupportedImageExtension(erpResult.Data.Extension))
                    {
                        var page = new ImagePage(erpResult.Data.FileData);
                        await Navigation.PushModalAsync(page);
                    }
                    else if (erpResult.Data.Extension?.ToLower() == ".pdf")
                    {
                        await Utility.OpenPDFAsync(erpResult.Data.FileData);
                    }
                    else
                    {
                        await DisplayAlert(AppResource.DailogTitle, string.Format(
                            AppResource.FileExtensionNotSupportedFormat, erpResult.Data.Extension), AppResource.Close);
                    }
                }
            }
            else if (erpResult != null && !string.IsNullOrEmpty(erpResult.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, erpResult.Message, AppResource.Close);
            }
        }
    }
}
