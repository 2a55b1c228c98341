/*
 * Holds a return form with the same shape as the borrow form: transfer date, type and status,
 * source and target organizations, approval officers, asset rows and attachments.
 * DisplayTransferDate, DisplayTransferType and DisplayStatus are computed each time they are read
 * and store nothing. DisplayStatus depends on both TransferType and Status. ItemDatas and
 * FileDatas have no initializer, so they are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetReturnForm
    {
        public int Id { get; set; }
        /// <summary>
        /// These audit fields on the form are nullable. The item rows below use non-nullable
        /// CreateBy and CreateOn, which default to 0 and DateTime.MinValue.
        /// </summary>
        public int? CreateBy { get; set; }
        public DateTime? CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public string Code { get; set; }
        public DateTime TransferDate { get; set; }
        /// <summary>
        /// TransferDate cannot be null, so this always calls Helpers.Utility.ToDateFormat and
        /// passes DateTime.MinValue for an unset form.
        /// </summary>
        public string DisplayTransferDate { get { return Helpers.Utility.ToDateFormat(TransferDate, ""); } }
        public int? Running { get; set; }
        public string TransferType { get; set; }
        /// <summary>
        /// The test is an exact, case-sensitive match on "I"; every other value, null included,
        /// gives TransferTypeOut.
        /// </summary>
        public string DisplayTransferType { get { return TransferType == "I" ? Resources.AppResource.TransferTypeIn : Resources.AppResource.TransferTypeOut; } }
        public string Subject { get; set; }
        public string Receiver { get; set; }
        public int? SourceOfficerId { get; set; }
        public int? PositionId { get; set; }
        public string Phone { get; set; }
        public string SourceDivisionName { get; set; }
        public int? SourceOrganizationId { get; set; }
        public string TargetDivisionName { get; set; }
        public int? TargetOrganizationId { get; set; }
        public string Reason { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Works in two steps. First, TransferType == "I" chooses the In texts and anything else
        /// the Out texts; then the lower-cased Status selects one of n, s, 1, 2, 3, f or c.
        /// TransferType "I" with Status "S" returns TransferTypeInS, while TransferType "i" with
        /// the same Status returns TransferTypeOutS, because only Status is case-folded.
        /// </summary>
        public string DisplayStatus
        {
            get
            {
                if (TransferType == "I")
                {
                    // Checked before any ToLower call, so a null Status returns string.Empty
                    // instead of throwing.
                    if (string.IsNullOrEmpty(Status))
                    {
                        return string.Empty;
                    }
                    else if (Status.ToLower() == "n")
                    {
                        return Resources.AppResource.TransferTypeInN;
                    }
                    else if (Status.ToLower() == "s")
                    {
                        return Resources.AppResource.TransferTypeInS;
                    }
                    else if (Status.ToLower() == "1")
                    {
                        return Resources.AppResource.TransferTypeIn1;
                    }
                    else if (Status.ToLower() == "2")
                    {
                        return Resources.AppResource.TransferTypeIn2;
                    }
                    else if (Status.ToLower() == "3")
                    {
                        return Resources.AppResource.TransferTypeIn3;
                    }
                    else if (Status.ToLower() == "f")
                    {
                        return Resources.AppResource.TransferTypeInF;
                    }
                    else if (Status.ToLower() == "c")
                    {
                        return Resources.AppResource.TransferTypeInC;
                    }
                    else
                    {
                        // A Status outside the seven codes, such as "x", gives an empty string
                        // rather than the raw code.
                        return string.Empty;
                    }
                }
                else
                {
                    // The Out branch uses the same codes in the same order as above, mapped to the
                    // TransferTypeOut texts.
                    if (string.IsNullOrEmpty(Status))
                    {
                        return string.Empty;
                    }
                    else if (Status.ToLower() == "n")
                    {
                        return Resources.AppResource.TransferTypeOutN;
                    }
                    else if (Status.ToLower() == "s")
                    {
                        return Resources.AppResource.TransferTypeOutS;
                    }
                    else if (Status.ToLower() == "1")
                    {
                        return Resources.AppResource.TransferTypeOut1;
                    }
                    else if (Status.ToLower() == "2")
                    {
                        return Resources.AppResource.TransferTypeOut2;
                    }
                    else if (Status.ToLower() == "3")
                    {
                        return Resources.AppResource.TransferTypeOut3;
                    }
                    else if (Status.ToLower() == "f")
                    {
                        return Resources.AppResource.TransferTypeOutF;
                    }
                    else if (Status.ToLower() == "c")
                    {
                        return Resources.AppResource.TransferTypeOutC;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }
        /// <summary>
        /// StatusName and StatusApprove are stored as given, and DisplayStatus reads neither.
        /// </summary>
        public string StatusName { get; set; }
        public string StatusApprove { get; set; }
        public DateTime? SubmitDate { get; set; }
        public DateTime? ApproveDate { get; set; }
        public int? DirectorId { get; set; }
        public int? AdminOfficerId { get; set; }
        public int? OfficerId { get; set; }
        public int? HeadOfficerId { get; set; }
        public int? ApproverId { get; set; }
        public DateTime? CancelDate { get; set; }
        public string CancelRemark { get; set; }
        public int? ChangeType { get; set; }
        public DateTime? DueDate { get; set; }
        public DateTime? FromDate { get; set; }
        public string SourceOfficerFullName { get; set; }
        public string SourceOrganizationAbb { get; set; }
        public string TargetOrganizationAbb { get; set; }
        /// <summary>
        /// IsReturnComplete is a string, not a bool, and nothing in this class interprets it.
        /// </summary>
        public string IsReturnComplete { get; set; }
        public string SourceOrganizationName { get; set; }
        public int? SourceDivisionId { get; set; }
        public string SourceDivisionAbb { get; set; }
        public string TargetOrganizationName { get; set; }
        public int? TargetDivisionId { get; set; }
        public string TargetDivisionAbb { get; set; }
        public string PositionName { get; set; }
        public string DirectorName { get; set; }
        public string OfficerName { get; set; }
        public string HeadOfficerName { get; set; }
        public string ApproverName { get; set; }
        /// <summary>
        /// Typed as ERPAssetReturnFormItemData, whose rows carry the same fields as the borrow
        /// form's rows.
        /// </summary>
        public List<ERPAssetReturnFormItemData> ItemDatas { get; set; }
        public List<ERPAssetAttachment> FileDatas { get; set; }
    }


    public class ERPAssetReturnFormItemData
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        /// <summary>
        /// This return-form row keeps a field named AsseBorrowFormId and has no field named after a
        /// return form.
        /// </summary>
        public int AsseBorrowFormId { get; set; }
        public int AssetId { get; set; }
        public string AssetCode { get; set; }
        public string AssetSpecBrand { get; set; }
        /// <summary>
        /// Returns null for a null AssetSpecBrand. Otherwise it replaces every "\n" with
        /// Environment.NewLine, so "A\nB" becomes "A\r\nB" on Windows and stays unchanged
        /// elsewhere.
        /// </summary>
        public string AssetSpecBrandDisplay { get { return AssetSpecBrand?.Replace("\n", Environment.NewLine); } }
        public int? UseOfficerId { get; set; }
        public string UseOfficerName { get; set; }
        public string Room { get; set; }
    }
}
