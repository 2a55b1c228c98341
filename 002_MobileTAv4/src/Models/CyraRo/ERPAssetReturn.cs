/*
 * Holds an asset return document with its sending and receiving sides and its returned asset rows.
 * DocumentDateDisplay and DisplayStatus derive text from DocumentDate and Status on each read.
 * ItemDatas and FileDatas start as null.
 */
using System;
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetReturn
    {
        public int Id { get; set; }

        /// <summary>
        /// CreateBy and CreateOn are non-nullable here, so an unsaved return reads 0 and
        /// DateTime.MinValue rather than null.
        /// </summary>
        public int CreateBy { get; set; }

        public DateTime CreateOn { get; set; }

        public int? UpdateBy { get; set; }

        public DateTime? UpdateOn { get; set; }

        public string Code { get; set; }

        public string DocumentCode { get; set; }

        public DateTime? DocumentDate { get; set; }
        
        /// <summary>
        /// DocumentDate is nullable, so it is checked before .Value is read. A missing date gives
        /// null rather than text, and only a present date is passed to
        /// Helpers.Utility.ToDateFormat.
        /// </summary>
        public string DocumentDateDisplay { get { return DocumentDate != null ? Helpers.Utility.ToDateFormat(DocumentDate.Value, "") : null; } }

        public string Receiver { get; set; }

        public string Subject { get; set; }

        public string Detail { get; set; }

        public string Status { get; set; }

        /// <summary>
        /// Status is compared in lower case against n, f, c, b, 1 and 2, each returning its
        /// AssetReturnStatus text; for example, "F" returns AssetReturnStatusF. The IsNullOrEmpty
        /// test guards every ToLower call, and unknown codes give string.Empty.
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
                    return Resources.AppResource.AssetReturnStatusN;
                }
                else if (Status.ToLower() == "f")
                {
                    return Resources.AppResource.AssetReturnStatusF;
                }
                else if (Status.ToLower() == "c")
                {
                    return Resources.AppResource.AssetReturnStatusC;
                }
                else if (Status.ToLower() == "b")
                {
                    return Resources.AppResource.AssetReturnStatusB;
                }
                else if (Status.ToLower() == "1")
                {
                    return Resources.AppResource.AssetReturnStatus1;
                }
                else if (Status.ToLower() == "2")
                {
                    return Resources.AppResource.AssetReturnStatus2;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public int? SendOrganizationId { get; set; }

        public string SendOrganizationAbb { get; set; }

        public string SendOrganizationName { get; set; }

        public int? SendDivisionId { get; set; }

        public string SendDivisionAbb { get; set; }

        public string SendDivisionName { get; set; }

        public int? SendOfficerId { get; set; }

        public string SendOfficerName { get; set; }

        public int? SendDirectorId { get; set; }

        public string SendDirectorName { get; set; }

        public int? ReceiveOrganizationId { get; set; }

        public string ReceiveOrganizationAbb { get; set; }

        public string ReceiveOrganizationName { get; set; }

        public int? ReceiveOfficerId { get; set; }

        public string ReceiveOfficerName { get; set; }

        public DateTime? ReceiveDate { get; set; }

        public int? ReceiveDirectorId { get; set; }

        public string ReceiveDirectorName { get; set; }

        public int? Running { get; set; }

        /// <summary>
        /// Neither list has an initializer, so both are null until assigned.
        /// </summary>
        public List<ERPAssetReturnItemData> ItemDatas { get; set; }
        public List<ERPAssetAttachment> FileDatas { get; set; }
    }

    /// <summary>
    /// A return item row. Unlike the other item classes it has no display property, so AssetDetail
    /// keeps any "\n" exactly as given.
    /// </summary>
    public class ERPAssetReturnItemData
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int AssetReturnId { get; set; }
        public int AssetId { get; set; }
        public string AssetCode { get; set; }
        public string AssetNumberGFMIS { get; set; }
        public string AssetDetail { get; set; }
    }

}
