/*
 * Two plain data shapes: ERPClass, an id, value and name under an asset type id; and
 * ERPGetAssetImageResultDTO, one stored asset image with its data as a string, file name,
 * extension, size, sequence, audit fields and an IsMain flag held as a string.
 */
using System;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPClass
    {
        public int Id { get; set; }
        public int AssetTypeId { get; set; }
        public string Value { get; set; }
        public string Name { get; set; }
    }
    public class ERPGetAssetImageResultDTO
    {
        public int Id { get; set; }
        public int? AssetId { get; set; }
        public object AssetTrackImageId { get; set; }
        public int? Sequence { get; set; }
        public string ImageData { get; set; }
        public string Filename { get; set; }
        public string Extension { get; set; }
        public string RowGuid { get; set; }
        public int? CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int? FileSize { get; set; }
        public string IsMain { get; set; }
    }
}
