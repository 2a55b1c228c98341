/*
 * Field set for updating one asset tracking entry. It has the same stored fields as
 * ERPAssetTrackItem, without its derived display properties or change notification. Here Id is
 * nullable too, and the class id property is spelled AssetClassId.
 */
using System;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPUpdateTrackItem
    {
        public int? Id { get; set; }
        public int? AssetTrackId { get; set; }
        public int? ReferenceId { get; set; }
        public int? AssetId { get; set; }
        public int? OrganizationId { get; set; }
        public int? AssetRoomId { get; set; }
        public DateTime? CountTimeStamp { get; set; }
        public string TrackStatus { get; set; }
        public string Usable { get; set; }
        public int? CurrentOrganizationId { get; set; }
        public int? CurrentAssetRoomId { get; set; }
        public string Room { get; set; }
        public string UseDescription { get; set; }
        public string Remark { get; set; }
        public string AssetCode { get; set; }
        public string AssetSpecBrand { get; set; }

        public int? AssetClassId { get; set; }
        public string AssetClassNameThai { get; set; }
    }
}
