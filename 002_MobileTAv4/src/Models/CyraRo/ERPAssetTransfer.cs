/*
 * Asset transfer form record. It holds audit fields, code and dates, transfer type, source and
 * target division and organisation, and the officers, head, director and approver involved. It
 * also holds status and cancel details, plus nested lists of item data and attached files. Only
 * the two Display properties compute anything; every other property stores what it is given.
 * ItemDatas and FileDatas stay null until assigned.
 */
using System;
using System.Collections.Generic;

using MobileTAv4.Helpers;
using MobileTAv4.Resources;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetTransfer
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public string Code { get; set; }
        public DateTime? TransferDate { get; set; }
        public string TransferDateDisplay
        {
            get
            {
                // Null when no transfer date is set; otherwise the date as formatted by
                // Utility.ToDateFormat.
                if (!TransferDate.HasValue) { return null; }
                return Utility.ToDateFormat(TransferDate.Value);
            }
        }
        public int? Running { get; set; }
        public string TransferType { get; set; }
        public string TransferTypeDisplay
        {
            get
            {
                // Only the exact upper-case codes "O" and "I" map to the out and in texts. Lower
                // case, empty, null or any other code gives null.
                if (string.IsNullOrEmpty(TransferType)) { return null; }
                else if (TransferType == "O") { return AppResource.TransferTypeOut; }
                else if (TransferType == "I") { return AppResource.TransferTypeIn; }
                return null;
            }
        }
        public string Subject { get; set; }
        public string Receiver { get; set; }
        public int? SourceOfficerId { get; set; }
        public int? PositionId { get; set; }
        public string PositionName { get; set; }
        public string Phone { get; set; }
        public int? SourceDivisionId { get; set; }
        public string SourceDivisionName { get; set; }
        public string SourceDivisionAbb { get; set; }
        public int? SourceOrganizationId { get; set; }
        public int? TargetDivisionId { get; set; }
        public string TargetDivisionAbb { get; set; }
        public string TargetDivisionName { get; set; }
        public int? TargetOrganizationId { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// Status holds a code and StatusName a text, each stored as given; nothing here keeps the
        /// two in step.
        /// </summary>
        public string Status { get; set; }
        public string StatusName { get; set; }
        public string StatusApprove { get; set; }
        public DateTime? SubmitDate { get; set; }
        public DateTime? ApproveDate { get; set; }
        public int? DirectorId { get; set; }
        public string DirectorName { get; set; }
        public int? AdminOfficerId { get; set; }
        public int? OfficerId { get; set; }
        public string OfficerName { get; set; }
        public int? HeadOfficerId { get; set; }
        public string HeadOfficerName { get; set; }
        public int? ApproverId { get; set; }
        public string ApproverName { get; set; }
        public DateTime? CancelDate { get; set; }
        public string CancelRemark { get; set; }
        public int? ChangeType { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? FromDate { get; set; }
        public string SourceOfficerFullName { get; set; }

        public string SourceOrganizationAbb { get; set; }
        public string SourceOrganizationName { get; set; }
        public string TargetOrganizationAbb { get; set; }
        public string TargetOrganizationName { get; set; }
        public string IsReturnComplete { get; set; }
        public List<ERPAssetChangeFormItemData> ItemDatas { get; set; }
        public List<ERPAssetAttachment> FileDatas { get; set; }
    }
}
