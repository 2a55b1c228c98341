/*
 * Holds the data for one asset borrow form and its asset rows as plain settable properties.
 * Read-only Display properties turn the raw codes and dates into text each time they are read and
 * store nothing. DisplayStatus reads both TransferType and Status, so its text changes when either
 * one is set. ItemDatas of ERPAssetBorrowFormItemData and FileDatas of ERPAssetAttachment are not
 * created here, so both stay null until something assigns them.
 */
using System;
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetBorrowForm
    {
        public int Id { get; set; }
        /// <summary>
        /// The audit fields on the form are nullable. In the item rows below, CreateBy and CreateOn
        /// are plain values that hold 0 and DateTime.MinValue when unset.
        /// </summary>
        public int? CreateBy { get; set; }
        public DateTime? CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public string Code { get; set; }
        public DateTime TransferDate { get; set; }
        /// <summary>
        /// Computed on each read by passing TransferDate and an empty string to
        /// Helpers.Utility.ToDateFormat. Because TransferDate is not nullable, an unset form
        /// formats DateTime.MinValue rather than yielding null.
        /// </summary>
        public string DisplayTransferDate { get { return Helpers.Utility.ToDateFormat(TransferDate, ""); } }
        public int? Running { get; set; }
        public string TransferType { get; set; } 
        /// <summary>
        /// Only the exact upper-case string "I" selects TransferTypeIn. The strings "i", null,
        /// empty and any other code all fall to TransferTypeOut, so a form with no TransferType
        /// displays as outgoing.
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
        /// Picks the In or Out family of status texts with the same case-sensitive TransferType ==
        /// "I" test as DisplayTransferType. It then matches Status case-insensitively through
        /// ToLower, so "N" and "n" both give TransferTypeInN when TransferType is "I". The
        /// recognised codes are n, s, 1, 2, 3, f and c; a null, empty or other Status yields
        /// string.Empty in either branch.
        /// </summary>
        public string DisplayStatus { get {
                if (TransferType == "I") {
                    // The null or empty test must come first, because every later branch calls
                    // Status.ToLower() and would throw on null.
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
                        return string.Empty;
                    }
                } else
                {
                    // Reached for every TransferType other than "I", null included. The codes
                    // mirror the In branch but return the Out texts, so TransferType "O" with
                    // Status "f" gives TransferTypeOutF.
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
        /// StatusName is a separate settable string, and DisplayStatus never reads it.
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
        /// There is no initializer, so ItemDatas and FileDatas are null until assigned, and code
        /// that enumerates them must check for null first.
        /// </summary>
        public List<ERPAssetBorrowFormItemData> ItemDatas { get; set; }
        public List<ERPAssetAttachment> FileDatas { get; set; }
    }


    public class ERPAssetBorrowFormItemData
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int AsseBorrowFormId { get; set; }
        public int AssetId { get; set; }
        public string AssetCode { get; set; }
        public string AssetSpecBrand { get; set; }
        /// <summary>
        /// Returns null when AssetSpecBrand is null. Otherwise each "\n" becomes
        /// Environment.NewLine, which turns "a\nb" into "a\r\nb" on Windows and leaves the text as
        /// it was elsewhere.
        /// </summary>
        public string AssetSpecBrandDisplay { get { return AssetSpecBrand?.Replace("\n", Environment.NewLine); } }
        public int? UseOfficerId { get; set; }
        public string UseOfficerName { get; set; }
        public string Room { get; set; }
    }
}
