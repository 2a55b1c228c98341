/*
 * One group within an asset write-off, tied back by AssetWriteOffId. It carries supplier and
 * bidder ids, estimated and bid totals, bid price type, document reference and the group's items.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using MobileTAv4.ViewModels;
using MobileTAv4.Resources;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetWriteOffGroupData
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int AssetWriteOffId { get; set; }
        public string GroupName { get; set; }
        public int? AssetWriteOffBidderId { get; set; }
        public int? SupplierId { get; set; }
        public string SupplierName { get; set; }
        public double? TotalCostEstimate { get; set; }
        public double? TotalBidPrice { get; set; }
        /// <summary>
        /// Uses the current-culture "N2" format: 1234.5 gives "1,234.50" under an English culture,
        /// and a missing price shows "0".
        /// </summary>
        public string TotalBidPriceDisplay 
        {
            get
            {
                var price = TotalBidPrice?.ToString("N2");
                return price ?? "0";
            }
        }
        public string BidPriceType { get; set; }
        public string BidPriceTypeName { get; set; }
        public string DocumentCode { get; set; }
        public DateTime? DocumentDate { get; set; }
        
        public List<ERPAssetWriteOffGroupItemData> ItemDatas { get; set; }
    }
}
