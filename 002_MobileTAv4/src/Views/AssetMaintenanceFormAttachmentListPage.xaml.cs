/*
 * Shows the attachments of one asset maintenance form and uses itself as the binding context for
 * its XAML. Adding, deleting and opening an attachment each call the ERP API while IsLoading is
 * true. After a successful add or delete, the page fetches the form detail again and rebuilds
 * Attachments from the form's FileDatas. ReadOnly blocks adding and deleting but not viewing. A
 * response whose Result is 0 counts as success; otherwise a non-empty server message is shown, and
 * a null response shows nothing.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMaintenanceFormAttachmentListPage : ContentPage
    {
        /// <summary>
        /// Raises PropertyChanged so the XAML can show or hide the loading overlay while an API
        /// call is in flight.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Set once from the constructor argument; when true, the add and delete commands do
        /// nothing.
        /// </summary>
        private bool _readOnly;

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ERPAssetAttachment> _attachments;
        public ObservableCollection<ERPAssetAttachment> Attachments
        {
            get { return _attachments; }
            set { _attachments = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Each get builds a new Command. The IsLoading check makes a tap during a running request
        /// do nothing, but the view and delete commands do not make this check.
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
        /// Opening an attachment has no ReadOnly check, so viewing works on read-only forms too.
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
        /// Deletes only after the user confirms. The delete is started without being awaited, so
        /// this method returns before the server answers.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetAttachment attachment)
        {
            bool choice = await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAttachment, AppResource.Confirm, AppResource.Cancel);
            if (choice)
            {
                DeleteAttachmentAsync(attachment.AttachFileId);
            }
        }
        ERPAssetMaintenanceForm _maintenanceForm;

        public AssetMaintenanceFormAttachmentListPage(ERPAssetMaintenanceForm maintenanceForm, bool readOnly = false)
        {
            InitializeComponent();
            // Brings loading_layout to the front of absLayout so the overlay draws above the list.
            absLayout.RaiseChild(loading_layout);
            // Binding to the page itself lets the XAML reach IsLoading, Attachments and the
            // commands directly.
            BindingContext = this;
            _maintenanceForm = maintenanceForm;
            ReadOnly = readOnly;
            BindAttachment();
        }
        /// <summary>
        /// Always assigns a new collection rather than editing the existing one. A null or empty
        /// FileDatas gives an empty list.
        /// </summary>
        void BindAttachment()
        {
            Attachments = _maintenanceForm.FileDatas != null && _maintenanceForm.FileDatas.Count() > 0 ? new ObservableCollection<ERPAssetAttachment>(_maintenanceForm.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
        }
        /// <summary>
        /// When picking the file does not succeed and there is no error message, the method ends
        /// without showing anything.
        /// </summary>
        async void AddAttachmenAsync()
        {
            FileResultData result = await Utility.PickFileAsync();
            if (result.ResultType == FileResultType.Success)
            {
                IsLoading = true;
                // The picked file is sent as base64 text together with its name, extension and
                // size.
                ErpApiResult<object> response = await ErpApiServices.AddMaintenanceFormAttachmentAsync(_maintenanceForm.Id, result.Base64, result.FileName, result.Extension, result.FileSize);
                IsLoading = false;
                if (response != null && response.Result == 0)
                {
                    await DisplayAlert(AppResource.DailogTitle, AppResource.AddAttachmentSuccess, AppResource.Close);
                    // Instead of inserting the new item locally, the page reloads the form from
                    // the server so the list matches the server's copy.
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
        async void DeleteAttachmentAsync(int attachFileId)
        {
            IsLoading = true;
            ErpApiResult<object> response = await ErpApiServices.DeleteMaintenanceFormAttachmentAsync(attachFileId);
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
        /// <summary>
        /// Only FileDatas is copied from the fetched form; the other fields of _maintenanceForm
        /// keep their earlier values. If the response or its Data is null, the current list is
        /// kept.
        /// </summary>
        async void LoadDetailAsync()
        {
            IsLoading = true;
            ErpApiResult<ERPAssetMaintenanceForm> response = await ErpApiServices.GetAssetMaintenanceDetailAsync(_maintenanceForm.Id);
            IsLoading = false;
            if (response != null && response.Data != null)
            {
                _maintenanceForm.FileDatas = response.Data.FileDatas;
                BindAttachment();
            }
        }
        /// <summary>
        /// Images open in a modal ImagePage and PDFs open through Utility. The extension is
        /// compared with ".pdf" after ToLower, so ".PDF" also matches. A Result of 0 with null Data
        /// shows nothing.
        /// </summary>
        async void GetAttachmentDataAndShowAsync(ERPAssetAttachment attachment)
        {
            IsLoading = true;
            ErpApiResult<ERPAssetAttachmentData> response = await ErpApiServices.GetMaintenanceFormAttachmentAsync(attachment.AttachFileId);
            IsLoading = false;
            if (response != null && response.Result == 0)
            {
                if (response.Data != null)
                {
                    if (Utility.IsSupportedImageExtension(response.Data.Extension))
                    {
                        var page = new ImagePage(response.Data.FileData);
                        await Navigation.PushModalAsync(page);
                    }
                    else if (response.Data.Extension?.ToLower() == ".pdf")
                    {
                        await Utility.OpenPDFAsync(response.Data.FileData);
                    }
                    else
                    {
                        // For example, an attachment with extension ".docx" has ".docx" inserted
                        // into the FileExtensionNotSupportedFormat message.
                        await DisplayAlert(AppResource.DailogTitle, string.Format(AppResource.FileExtensionNotSupportedFormat, response.Data.Extension), AppResource.Close);
                    }
                }
            }
            else if (response != null && !string.IsNullOrEmpty(response.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
            }
        }
    }
}
