/*
 * Backs a page that shows one ERP asset's details and its photo gallery, built either from an
 * asset passed in or from one fetched by code. Both constructors end in BindDataAndLoadImage. It
 * copies the asset's fields into bindable properties, builds the image collection, picks the image
 * to display, then fetches image data for entries that lack it. Taking, picking, setting a main
 * photo and deleting a photo each call ErpApiServices, raise IsLoading around the call, and update
 * the gallery only when the result is 0. Navigation to the full image and history pages is
 * requested through the PushModaled and PushPaged events, which a subscriber must handle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetInformationPageViewModel : BaseViewModel
    {
        private bool _isLoading;
        private int _assetId;
        private string _code;
        private string _assetNumberGfmis;
        private string _assetSpacBrand;
        private string _assetTypeNameThai;
        private string _assetClassNameThai;
        private string _organizationNameThai;
        private string _room;
        /// <summary>
        /// Holds the gallery's AssetImage objects, not ids; items are changed in place as their
        /// image data arrives.
        /// </summary>
        private ObservableCollection<AssetImage> _assetImageId;
        private AssetImage _assetShow;
        private bool _hasAssetShow;
        /// <summary>
        /// Replaced on every AssetShow assignment, so this default only lasts until the first image
        /// is chosen.
        /// </summary>
        private Color _iconCheckColor = Color.Green;
        private bool _canEdit;

        /// <summary>
        /// Source asset for the bound fields and the history page; when built from a code it is set
        /// only after the lookup succeeds.
        /// </summary>
        private ERPAsset _clickAsset;

        /// <summary>
        /// Goes through the AssetShow setter, so HasAssetShow and the check icon colour update
        /// along with the selection.
        /// </summary>
        public ICommand ClickImageCommand => new Command<AssetImage>((clickImage) =>
        {
            AssetShow = clickImage;
        });

        /// <summary>
        /// Green marks the displayed image as main ("Y"); any other IsMain value, or no displayed
        /// image, gives gray.
        /// </summary>
        private void UpdateMainIcon()
        {
            if (_assetShow != null && _assetShow.IsMain == "Y")
                IconCheckColor = Color.Green;
            else
                IconCheckColor = Color.Gray;
        }

        /// <summary>
        /// TakePhotoAsync is async void, so the command returns before the upload ends; progress
        /// reaches the UI only through IsLoading.
        /// </summary>
        public ICommand TakePhotoCommand => new Command(() =>
        {
            TakePhotoAsync();
        });
        public ICommand PickPhotoCommand => new Command(() =>
        {
            PickPhotoAsync();
        });
        public ICommand ClickIconCheckCommand => new Command(() =>
        {
            // Already main: no server call is made.
            if (AssetShow.IsMain == "Y")
                return;

            SetMainAssetImage(AssetShow);
        });
        public ICommand ClickIconDeleteCommand => new Command(() =>
        {
            DeleteAssetImage(AssetShow);
        });

        public ICommand PictureCommand => new Command(() =>
        {
            // Opens the full image only once its data has loaded; entries still being fetched have
            // null ImageData.
            if (!string.IsNullOrEmpty(AssetShow.ImageData))
            {
                this.PushModaled?.Invoke(this, new ImagePage(AssetShow.ImageData));
            }
        });

        public ICommand AssetHistoryToggleCommand => new Command(() =>
        {
            // Passes the source asset's id, code and spec rather than the bound properties.
            this.PushPaged?.Invoke(this, new AssetHistoryPage(_clickAsset.id, _clickAsset.code, _clickAsset.spec));
        });

        /// <summary>
        /// Both events carry a page to show; the subscriber performs the modal or normal push.
        /// </summary>
        public event EventHandler<Page> PushModaled;
        public event EventHandler<Page> PushPaged;

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public int AssetId
        {
            get { return _assetId; }
            set
            {
                _assetId = value;
                OnPropertyChanged(nameof(AssetId));
            }
        }

        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        public string AssetNumberGfmis
        {
            get { return _assetNumberGfmis; }
            set
            {
                _assetNumberGfmis = value;
                OnPropertyChanged(nameof(AssetNumberGfmis));
            }
        }

        public string AssetSpacBrand
        {
            get { return _assetSpacBrand; }
            set
            {
                _assetSpacBrand = value;
                OnPropertyChanged(nameof(AssetSpacBrand));
            }
        }

        public string AssetTypeNameThai
        {
            get { return _assetTypeNameThai; }
            set
            {
                _assetTypeNameThai = value;
                OnPropertyChanged(nameof(AssetTypeNameThai));
            }
        }

        public string AssetClassNameThai
        {
            get { return _assetClassNameThai; }
            set
            {
                _assetClassNameThai = value;
                OnPropertyChanged(nameof(AssetClassNameThai));
            }
        }

        public string OrganizationNameThai
        {
            get { return _organizationNameThai; }
            set
            {
                _organizationNameThai = value;
                OnPropertyChanged(nameof(OrganizationNameThai));
            }
        }

        public string Room
        {
            get { return _room; }
            set
            {
                _room = value;
                OnPropertyChanged(nameof(Room));
            }
        }

        public ObservableCollection<AssetImage> AssetImageId
        {
            get { return _assetImageId; }
            set
            {
                _assetImageId = value;
                OnPropertyChanged(nameof(AssetImageId));
            }
        }

        public AssetImage AssetShow
        {
            get
            {
                return _assetShow;
            }
            set
            {
                _assetShow = value;
                // Keeps HasAssetShow in step: true for any non-null image, false when cleared,
                // e.g. after the last image is deleted.
                HasAssetShow = value != null ? true : false;
                OnPropertyChanged(nameof(AssetShow));
                // Recomputes the check icon from the new image's IsMain on every assignment.
                UpdateMainIcon();
            }
        }

        public bool HasAssetShow
        {
            get
            {
                return _hasAssetShow;
            }
            set
            {
                _hasAssetShow = value;
                OnPropertyChanged(nameof(HasAssetShow));
            }
        }

        public Color IconCheckColor
        {
            get { return _iconCheckColor; }
            set
            {
                _iconCheckColor = value;
                OnPropertyChanged(nameof(IconCheckColor));
            }
        }

        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                _canEdit = value;
                OnPropertyChanged(nameof(CanEdit));
            }
        }

        /// <summary>
        /// readOnly turns off CanEdit, which also narrows which image ShowFirstImageDisplay picks.
        /// </summary>
        public AssetInformationPageViewModel(ERPAsset clickAsset, bool readOnly = false)
        {
            // Must be set before binding, because ShowFirstImageDisplay reads _canEdit.
            this.CanEdit = !readOnly;
            _clickAsset = clickAsset;
            BindDataAndLoadImage();
        }

        /// <summary>
        /// Needs _clickAsset set. The collection must exist before ShowFirstImageDisplay and
        /// LoadDataImage, which both read it.
        /// </summary>
        private void BindDataAndLoadImage()
        {
            this.AssetId = _clickAsset.id;
            this.Code = _clickAsset.code;
            this.AssetNumberGfmis = _clickAsset.assetNumberGfmis;
            this.AssetSpacBrand = _clickAsset.assetSpecBrand;
            this.AssetTypeNameThai = _clickAsset.assetTypeNameThai;
            this.AssetClassNameThai = _clickAsset.assetClassNameThai;
            this.OrganizationNameThai = _clickAsset.organizationNameThai;
            this.Room = _clickAsset.room;
            // Copies into a new collection, empty when the asset has null or no images. Photo adds
            // write to both this and the asset's list; deletes change only this collection.
            this.AssetImageId = _clickAsset.assetImage != null && _clickAsset.assetImage.Count() > 0 ? new ObservableCollection<AssetImage>(_clickAsset.assetImage) : new ObservableCollection<AssetImage>();
            // The image is chosen first; LoadDataImage is async void, so binding returns before
            // any download finishes.
            ShowFirstImageDisplay();
            LoadDataImage();
        }

        /// <summary>
        /// Returns at once; the properties stay unset until the lookup in LoadAssetByCodeAsync
        /// completes.
        /// </summary>
        public AssetInformationPageViewModel(string assetCode, bool readOnly = false)
        {
            this.CanEdit = !readOnly;
            LoadAssetByCodeAsync(assetCode);
        }

        private async void LoadAssetByCodeAsync(string assetCode)
        {
            this.IsLoading = true;
            var erpResult = await ErpApiServices.GetAssetDetailAsync(assetCode);
            this.IsLoading = false;

            // A Result of 0 counts as success here and in every other ErpApiServices call in this
            // class. A null response, or a failure with an empty message, shows nothing.
            if (erpResult != null && erpResult.Result == 0)
            {
                _clickAsset = erpResult.Data;
                BindDataAndLoadImage();
            }
            else if (erpResult != null && !string.IsNullOrEmpty(erpResult.Message))
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, erpResult.Message, Resources.AppResource.Close);
            }
        }

        /// <summary>
        /// Two passes. The first flags every image without data as loading so all spinners appear
        /// together, and the second fetches the images one at a time in order. For example, with
        /// three images where only the first has data, images 2 and 3 are flagged, then the loop
        /// skips 1, awaits 2, then 3. ToList takes a snapshot so adds or removes during the awaits
        /// don't break the loop.
        /// </summary>
        private async void LoadDataImage()
        {
            foreach (var item in this.AssetImageId)
            {
                if (item.ImageData == null)
                    item.IsImageLoading = true;
            }

            foreach (var image in this.AssetImageId.ToList())
            {
                if (image.ImageData != null)
                {
                    image.IsImageLoading = false;
                    continue;
                }

                var result = await ErpApiServices.GetAssetImageAsync(image.Id);
                // Cleared whether or not the fetch worked; a failed fetch leaves ImageData null
                // with no spinner.
                image.IsImageLoading = false;
                if (result != null && result.Result == 0)
                {
                    // Takes the first returned image's data; a null or empty Data list leaves it
                    // null.
                    image.ImageData = result.Data?.FirstOrDefault()?.ImageData;
                }
            }
        }

        /// <summary>
        /// Three outcomes: Cancel, Fail, and anything else treated as success. IsLoading is cleared
        /// on every path before any alert.
        /// </summary>
        private async void TakePhotoAsync()
        {
            this.IsLoading = true;
            var fileResult = await Helpers.Utility.TakePhotoAsync("ProfileImg", 1280, 60);
            if (fileResult.ResultType == FileResultType.Cancel)
            {
                this.IsLoading = false;
            }
            else if (fileResult.ResultType == FileResultType.Fail)
            {
                this.IsLoading = false;
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle,
                    fileResult.ErrorMessage, Resources.AppResource.OK);
            }
            else //Success
            {
                var fileName = fileResult.FileName;
                var fileExtension = fileResult.Extension;
                // New photos are uploaded as non-main; SetMainAssetImage is the only path that
                // promotes one.
                var isMain = "N";

                var result = await ErpApiServices.PostAssetImageAsync(this.AssetId, fileResult.Base64, fileName, fileExtension, isMain);
                this.IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    // Built from the server response, so Id is the server's id, which later
                    // set-main and delete calls use.
                    var assetImage = new AssetImage()
                    {
                        Id = result.Data.Id,
                        IsMain = result.Data.IsMain,
                        ImageData = result.Data.ImageData,
                    };
                    this.AssetImageId.Add(assetImage);
                    // The source asset's list may be null when it had no images.
                    if (_clickAsset.assetImage == null)
                        _clickAsset.assetImage = new List<AssetImage>() { assetImage };
                    else
                        _clickAsset.assetImage.Add(assetImage);

                    // Shows the new photo. LoadDataImage then fills any entries still without
                    // data, including this one if the response carried no ImageData.
                    this.AssetShow = assetImage;
                    LoadDataImage();
                }
                else if (result != null)
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle,
                        result.Message, Resources.AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Same flow as TakePhotoAsync but uses the gallery picker; keep the two in step when
        /// changing either.
        /// </summary>
        private async void PickPhotoAsync()
        {
            this.IsLoading = true;
            var fileResult = await Helpers.Utility.PickPhotoAsync(1280, 60);
            if (fileResult.ResultType == FileResultType.Cancel)
            {
                this.IsLoading = false;
            }
            else if (fileResult.ResultType == FileResultType.Fail)
            {
                this.IsLoading = false;
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle,
                    fileResult.ErrorMessage, Resources.AppResource.OK);
            }
            else //Success
            {
                var fileName = fileResult.FileName;
                var fileExtension = fileResult.Extension;
                var isMain = "N";

                var result = await ErpApiServices.PostAssetImageAsync(this.AssetId, fileResult.Base64, fileName, fileExtension, isMain);
                this.IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    var assetImage = new AssetImage()
                    {
                        Id = result.Data.Id,
                        IsMain = result.Data.IsMain,
                        ImageData = result.Data.ImageData,
                    };
                    this.AssetImageId.Add(assetImage);
                    if (_clickAsset.assetImage == null)
                        _clickAsset.assetImage = new List<AssetImage>() { assetImage };
                    else
                        _clickAsset.assetImage.Add(assetImage);

                    this.AssetShow = assetImage;
                    LoadDataImage();
                }
                else if (result != null)
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle,
                        result.Message, Resources.AppResource.Close);
                }
            }
        }

        /// <summary>
        /// After the server confirms, this applies the single-main rule locally: the chosen id gets
        /// "Y" and every other image gets "N". For example, with images 5 (Y) and 7 (N), choosing 7
        /// leaves 5 as N and 7 as Y.
        /// </summary>
        private async void SetMainAssetImage(AssetImage assetShow)
        {
            this.IsLoading = true;
            var result = await ErpApiServices.SetMainAssetImageAsync(assetShow.Id);
            this.IsLoading = false;
            if (result != null && result.Result == 0)
            {
                var assetShowReady = this.AssetImageId?.FirstOrDefault(x => x.Id == assetShow.Id);
                if (assetShowReady != null)
                    assetShowReady.IsMain = "Y";

                var anotherAssetShows = this.AssetImageId?.Where(x => x.Id != assetShow.Id);
                if (anotherAssetShows != null && anotherAssetShows.Count() > 0)
                {
                    foreach (var item in anotherAssetShows)
                    {
                        item.IsMain = "N";
                    }
                }
                // AssetShow is not reassigned here, so the icon colour must be refreshed
                // explicitly.
                UpdateMainIcon();
            }
            else if (result != null)
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle,
                    result.Message, Resources.AppResource.Close);
            }
        }

        /// <summary>
        /// IsLoading is raised before the confirmation dialog, so the busy state shows while the
        /// user decides; cancelling clears it.
        /// </summary>
        private async void DeleteAssetImage(AssetImage assetShow)
        {
            this.IsLoading = true;
            bool deleteConfirm = await Application.Current.MainPage.DisplayAlert(Resources.AppResource.Confirmation, Resources.AppResource.ComfirmDeleteImage, Resources.AppResource.OK, Resources.AppResource.Cancel);
            if (!deleteConfirm)
            {
                this.IsLoading = false;
                return;
            }

            var result = await ErpApiServices.DeleteAssetImageAsync(assetShow.Id);
            this.IsLoading = false;
            if (result != null && result.Result == 0)
            {
                // Matches by Id rather than by reference.
                var assetShowReady = this.AssetImageId?.FirstOrDefault(x => x.Id == assetShow.Id);
                if (assetShowReady != null)
                {
                    this.AssetImageId.Remove(assetShowReady);
                    // Falls back to the main or first image; with none left, AssetShow becomes
                    // null.
                    ShowFirstImageDisplay();
                    // Entries that already have data are skipped, so only missing ones are fetched
                    // again.
                    LoadDataImage();
                }
            }
            else if (result != null)
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle,
                    result.Message, Resources.AppResource.Close);
            }
        }

        /// <summary>
        /// Editors see the main image, or else the first one. Read-only viewers see only a main
        /// image, so if none is marked main nothing is shown.
        /// </summary>
        private void ShowFirstImageDisplay()
        {
            if (_canEdit)
            {
                var firstOrMainImage = this.AssetImageId?.FirstOrDefault(x => x.IsMain == "Y");
                if (firstOrMainImage == null)
                    firstOrMainImage = this.AssetImageId?.FirstOrDefault();

                this.AssetShow = firstOrMainImage;
            }
            else
            {
                this.AssetShow = this.AssetImageId?.FirstOrDefault(x => x.IsMain == "Y");
            }
        }
    }
}
