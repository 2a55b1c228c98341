/*
 * Holds one asset's searchable fields as plain settable properties, with no logic of its own.
 */
using System;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetSearch
    {
        public string Code { get; set; }
        public string AssetNumberGFMIS { get; set; }
        public DateTime? ApproveDate { get; set; }
        public DateTime? LifeEndDate { get; set; }
        public string AssetSpecBrand { get; set; }
        /// <summary>
        /// The id fields, Cost and LifeTime are non-nullable and read 0 when unset, while the date
        /// fields are nullable.
        /// </summary>
        public int AssetClassId { get; set; }
        public int AssetTypeId { get; set; }
        public decimal Cost { get; set; }
        public int LifeTime { get; set; }
        public string AssetStatus { get; set; }
        public DateTime? WarrantyStartDate { get; set; }
        public DateTime? WarrantyEndDate { get; set; }
        public int OrganizationId { get; set; }
        public int DivisionId { get; set; }
        public string Room { get; set; }
    }
}
