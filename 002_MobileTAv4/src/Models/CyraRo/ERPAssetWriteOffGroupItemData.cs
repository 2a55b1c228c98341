/*
 * One asset line in a write-off group, plus a selectable wrapper for lists.
 * ERPAssetWriteOffGroupItemData links to its write-off, group and asset, and keeps account value,
 * cost estimate and price, each with a two-decimal display string.
 * ERPAssetWriteOffGroupItemSelector pairs one item with an IsSelected flag that notifies on every
 * set, and with a command that flips it.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using MobileTAv4.Resources;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetWriteOffGroupItemData
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int AssetWriteOffId { get; set; }
        public int AssetWriteOffGroupId { get; set; }
        public int AssetId { get; set; }
        public string Code { get; set; }
        public string AssetNumberGFMIS { get; set; }
        public string AssetSpecBrand { get; set; }
        public string AssetSpecBrandDisplay
        {
            get
            {
                return AssetSpecBrand?.Replace("\n", Environment.NewLine);
            }
        }
        public DateTime? ApproveDate { get; set; }
        public double? AccountValue { get; set; }
        /// <summary>
        /// Null when no value; otherwise current-culture "N2", so 1500 gives "1,500.00" in an
        /// English culture. CostEstimateDisplay and PriceDisplay follow the same rule.
        /// </summary>
        public string AccountValueDisplay 
        {
            get
            {
                if (!AccountValue.HasValue) { return null; }
                return AccountValue.Value.ToString("N2");
            }
        }
        public double? CostEstimate { get; set; }
        public string CostEstimateDisplay
        {
            get
            {
                if (!CostEstimate.HasValue) { return null; }
                return CostEstimate.Value.ToString("N2");
            }
        }
        public double? Price { get; set; }
        public string PriceDisplay
        {
            get
            {
                if (!Price.HasValue) { return null; }
                return Price.Value.ToString("N2");
            }
        }
        public int? AssetStatus { get; set; }
        public string AssetStatusName { get; set; }
        public int? SequenceNumber { get; set; }
    }

  
    public class ERPAssetWriteOffGroupItemSelector :  BaseViewModel
    {
        public ERPAssetWriteOffGroupItemData ERPAsset { get; set; }

        bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting IsSelected here raises a notice before anyone can subscribe; the asset is stored
        /// as passed, null included.
        /// </summary>
        public ERPAssetWriteOffGroupItemSelector(ERPAssetWriteOffGroupItemData asset, bool initialSeleted = false)
        {
            this.ERPAsset = asset;
            this.IsSelected = initialSeleted;
        }

        /// <summary>
        /// Each read builds a new Command, and executing it inverts IsSelected, which notifies.
        /// </summary>
        public ICommand SelectToggleCommannd
        {
            get
            {
                return new Command(() =>
                {
                    IsSelected = !IsSelected;
                });
            }
        }
    }
}
