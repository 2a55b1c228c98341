/*
 * Data shapes for ERP asset screens. Most are plain carriers for values from the ERP side, and
 * ErpApiResult<T> wraps any payload with a result code and message. AssetImage is bindable:
 * assigning ImageData also rebuilds ImageBase, so a view bound to the image refreshes when new
 * data arrives. ERPAssetSelector wraps one ERPAsset with a selection flag that a command flips,
 * which suits list pickers. ERPAssetAttachment holds only an id and a file name, while
 * ERPAssetAttachmentData carries the file content and audit fields.
 */
using MobileTAv4.Helpers;
using MobileTAv4.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.Models.CyraRo
{
    /// <summary>
    /// One image of an asset; raises property-change events so bound views update when the loading
    /// flag or the image changes.
    /// </summary>
    public class AssetImage: BaseViewModel
    {
        /// <summary>
        /// Nothing in this class sets the loading flag, so callers must set and clear it around
        /// their own loading work.
        /// </summary>
        bool _isImageLoading = false;
        string _imageData;
        ImageSource _imageBase;
        public bool IsImageLoading
        {
            get => _isImageLoading;
            set
            {
                _isImageLoading = value;
                OnPropertyChanged(nameof(IsImageLoading));
            }
        }
        public int Id { get; set; }
        public string IsMain { get; set; }

        public string ImageData
        {
            get => _imageData;
            set
            {
                _imageData = value;
                OnPropertyChanged(nameof(ImageData));
                // Each new ImageData value is turned into an ImageSource right away, so ImageData
                // and ImageBase both raise change events, in that order. Assigning ImageBase
                // directly leaves ImageData unchanged, so the two can differ.
                ImageBase = Utility.ImageBase64toImageSource(value);
            }
        }

        public ImageSource ImageBase
        {
            get => _imageBase;
            set 
            {
                _imageBase = value;
                OnPropertyChanged(nameof(ImageBase));
            } 
        }
    }

    public class ERPActor
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public string Name { get; set; }
        public int? WorkPositionId { get; set; }
        public string PositionName { get; set; }
    }

    /// <summary>
    /// Generic envelope: Result and Message describe the outcome, and Data holds the payload of
    /// type T.
    /// </summary>
    public class ErpApiResult<T>
    {
        public int Result { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
    }

    public class ERPAsset
    {
        public List<AssetImage> assetImage { get; set; }
        public int id { get; set; }
        public string code { get; set; }
        public int assetClassId { get; set; }
        public string assetClassNameThai { get; set; }
        public string assetClassCode { get; set; }
        public string assetNumberGfmis { get; set; }
        public int? organizationId { get; set; }
        public string abbreviation { get; set; }
        public string organizationNameThai { get; set; }
        public DateTime? approveDate { get; set; }
        public string spec { get; set; }
        public string brand { get; set; }
        public string assetSpecBrand { get; set; }
        /// <summary>
        /// Computed on every read with no change event; a null assetSpecBrand gives null, and each
        /// "\n" becomes the platform's line break.
        /// </summary>
        public string assetSpecBrandDisplay => assetSpecBrand?.Replace("\n", Environment.NewLine);
        public string assetStatus { get; set; }
        public string assetStatusNameThai { get; set; }
        public int assetTypeId { get; set; }
        public string assetTypeNameThai { get; set; }
        public int lifeTime { get; set; }
        public double? cost { get; set; }
        public int? acquisitionTypeId { get; set; }
        public string nameAcquisition { get; set; }
        public int? procurementId { get; set; }
        public string procurementNumber { get; set; }
        public string requisitionNumber { get; set; }
        public string supplierName { get; set; }
        public string remark { get; set; }
        public string useDescription { get; set; }
        public string room { get; set; }
        public string usable { get; set; }
        public int? warrantyType { get; set; }
        public int? warrantyTime { get; set; }
        public string warrantyPeriod { get; set; }
        public DateTime? warrantyStartDate { get; set; }
        public DateTime? warrantyEndDate { get; set; }
        public double scrapValue { get; set; }
        public string isChild { get; set; }
        public string isSet { get; set; }
        public int? mainAssetId { get; set; }
        public string running { get; set; }
        public int? divisionId { get; set; }
        public string divisionName { get; set; }
        public DateTime? lifeEndDate { get; set; }
        public string isBelow { get; set; }
        public DateTime? lastPrintDate { get; set; }
        public int budgetYear { get; set; }
        public int? procurementAssetId { get; set; }
        public int? child { get; set; }
        public bool? isBorrow { get; set; }
        public bool? isMaintenance { get; set; }
    }

    /// <summary>
    /// Pairs an asset with a selection flag for list selection, raising change events when the flag
    /// changes.
    /// </summary>
    public class ERPAssetSelector:BaseViewModel
    {
        bool _isSelected;
        public ERPAsset ERPAsset { get; set; }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// The flag is set through the property, so a change event fires during construction as
        /// well.
        /// </summary>
        public ERPAssetSelector(ERPAsset asset, bool initialSeleted = false)
        {
            ERPAsset = asset;
            IsSelected = initialSeleted;
        }
        public ICommand SelectToggleCommannd
        {
            // Each read of the property builds a new Command, and each run inverts IsSelected, for
            // example false to true.
            get => new Command(() =>
            {
                IsSelected = !IsSelected;
            });
        }
    }

    /// <summary>
    /// Light attachment entry with only the file id and name, without content.
    /// </summary>
    public class ERPAssetAttachment
    {
        public int AttachFileId { get; set; }
        public string FileName { get; set; }
    }

    /// <summary>
    /// Full attachment row: the file content in FileData, the record it belongs to through the
    /// Reference fields, and who created or updated it and when.
    /// </summary>
    public class ERPAssetAttachmentData
    {
        public int Id { get; set; }
        public string RowGuid { get; set; }
        public string ReferenceTable { get; set; }
        public int? ReferenceId { get; set; }
        public string ReferenceGroup { get; set; }
        public int? Sequence { get; set; }
        public string Filename { get; set; }
        public string Extension { get; set; }
        public string FileData { get; set; }
        public int? FileSize { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
    }
}
