/*
 * Holds an asset requisition document and its asset rows, with sending, receiving and approving
 * officers and organizations. DisplayDocumentDate and DisplayStatus derive screen text from
 * DocumentDate and Status on each read. The rest are plain settable properties, and the ItemDatas
 * and FileDatas lists start as null.
 */
using System;
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetRequisition
    {
        public int Id { get; set; }

        public string AssetRequisitionCode { get; set; }

        public string DocumentCode { get; set; }

        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// DocumentDate is a plain DateTime, so this never sees null; an unset value reaches
        /// Helpers.Utility.ToDateFormat as DateTime.MinValue.
        /// </summary>
        public string DisplayDocumentDate { get { return Helpers.Utility.ToDateFormat(DocumentDate, ""); } }

        /// <summary>
        /// ReceiveOrganizationId and Running are non-nullable, so they read 0 when never set,
        /// whereas the officer, director and division ids are nullable.
        /// </summary>
        public int ReceiveOrganizationId { get; set; }

        public string ReceiveOrganizationAbb { get; set; }

        public string ReceiveOrganizationName { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Matches the lower-cased Status against n, f, c, b, 1 and 2, each of which picks its own
        /// AssetRequisition resource text. For example, "C" becomes "c" and returns
        /// AssetRequisitionC, while digits pass through ToLower unchanged. Null or empty is checked
        /// first so ToLower is never called on null, and unknown codes return string.Empty.
        /// </summary>
        public string DisplayStatus
        {
            get
            {
                if (string.IsNullOrEmpty(Status))
                {
                    return string.Empty;
                }
                else if (Status.ToLower() == "n")
                {
                    return Resources.AppResource.AssetRequisitionN;
                }
                else if (Status.ToLower() == "f")
                {
                    return Resources.AppResource.AssetRequisitionF;
                }
                else if (Status.ToLower() == "c")
                {
                    return Resources.AppResource.AssetRequisitionC;
                }
                else if (Status.ToLower() == "b")
                {
                    return Resources.AppResource.AssetRequisitionB;
                }
                else if (Status.ToLower() == "1")
                {
                    return Resources.AppResource.AssetRequisition1;
                }
                else if (Status.ToLower() == "2")
                {
                    return Resources.AppResource.AssetRequisition2;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public int Running { get; set; }

        public string Code { get; set; }

        public string Receiver { get; set; }

        public string Subject { get; set; }

        public string Detail { get; set; }

        public int? SendOfficerId { get; set; }

        public string SendOfficerName { get; set; }

        public int? ReceiveOfficerId { get; set; }

        public string ReceiveOfficerName { get; set; }

        public DateTime? ReceiveDate { get; set; }

        public int? SendOrganizationId { get; set; }

        public string SendOrganizationName { get; set; }

        public int? ApproveOfficerId { get; set; }

        public string ApproveOfficerName { get; set; }

        public int? ApprovePositionId { get; set; }

        public string ApprovePositionName { get; set; }

        public int? UserId { get; set; }

        public int? GeneralAdminDirectorId { get; set; }

        public string GeneralAdminDirectorName { get; set; }

        public int? ReceiveDirectorId { get; set; }

        public string ReceiveDirectorName { get; set; }

        public int? ReceiveDivisionId { get; set; }

        public string ReceiveDivisionName { get; set; }

        public string ReceiveDivisionNameAbb { get; set; }

        /// <summary>
        /// Both lists have no initializer and remain null until assigned.
        /// </summary>
        public List<ERPAssetRequisitionItemData> ItemDatas { get; set; }

        public List<ERPAssetAttachment> FileDatas { get; set; }
    }

    public class ERPAssetRequisitionItemData
    {
        public int Id { get; set; }

        /// <summary>
        /// Item audit fields are non-nullable, so an unsaved row reads CreateBy 0 and CreateOn
        /// DateTime.MinValue.
        /// </summary>
        public int CreateBy { get; set; }

        public DateTime CreateOn { get; set; }

        public int? UpdateBy { get; set; }

        public DateTime? UpdateOn { get; set; }

        public int AssetRequisitionId { get; set; }

        public int AssetId { get; set; }

        public string AssetCode { get; set; }

        public string AssetSpecBrand { get; set; }

        /// <summary>
        /// A null AssetSpecBrand yields null. Otherwise each "\n" is replaced by
        /// Environment.NewLine.
        /// </summary>
        public string AssetSpecBrandDisplay { get { return AssetSpecBrand?.Replace("\n", Environment.NewLine); } }

        public int? UseOfficerId { get; set; }

        public string UseOfficerName { get; set; }

        public string Room { get; set; }
    }

}
