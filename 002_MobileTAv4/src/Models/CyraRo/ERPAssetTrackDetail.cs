/*
 * Summary of one asset tracking session: current organisation and room ids, item counts split into
 * not found, found and wrong, and the list of tracked items.
 */
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetTrackDetail
    {
        public int assetTrackId { get; set; }
        public int currentOrganizationId { get; set; }
        public int currentAssetRoomId { get; set; }

        public int totalAssetTrackItem { get; set; }
        public int notFoundAssetTrackItem { get; set; }
        public int foundAssetTrackItem { get; set; }
        public int wrongAssetTrackItem { get; set; }

        public List<ERPAssetTrackItem> assetTrackItem { get; set; }
    }
}
