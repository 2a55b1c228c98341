/*
 * Asset write-off document header with audit fields, code, date, budget year, reference document,
 * type and status codes with their names, and nested groups and attachments.
 */
using System;
using System.Collections.Generic;

using MobileTAv4.Helpers;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetWriteOff
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public string Code { get; set; }
        public DateTime WriteOffDate { get; set; }
        /// <summary>
        /// WriteOffDate is not nullable, so this always formats a date; an unset value formats
        /// DateTime.MinValue.
        /// </summary>
        public string WriteOffDateDisplay
        {
            get
            {
                return Utility.ToDateFormat(WriteOffDate);
            }
        }
        public int BudgetYear { get; set; }
        public string ReferenceDocument { get; set; }
        public DateTime? ReferenceDate { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string TypeName { get; set; }
        public string Status { get; set; }
        public string StatusName { get; set; }
        public int? Running { get; set; }

        public List<ERPAssetWriteOffGroupData> GroupDatas { get; set; }
        public List<ERPAssetAttachment> FileDatas { get; set; }
    }
}
