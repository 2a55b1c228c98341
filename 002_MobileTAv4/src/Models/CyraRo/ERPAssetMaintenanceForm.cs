/*
 * Holds a maintenance request form with its requesting and receiving organization, officers and
 * directors, and the list of assets it covers. DisplayStatus and DisplayRequestDate turn the
 * stored Status code and RequestDate into text on each read. ItemDatas and FileDatas are null
 * until assigned.
 */
using System;
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetMaintenanceForm
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public int? RequestOrganizationId { get; set; }
        public string RequestOrganizationAbb { get; set; }
        public string Subject { get; set; }
        public string Detail { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Status is lower-cased before matching, so "B" and "b" both give AssetMaintenanceFormB.
        /// The recognised codes are n, b, s and f, and null, empty or any other value gives
        /// string.Empty.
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
                    return Resources.AppResource.AssetMaintenanceFormN;
                }
                else if (Status.ToLower() == "b")
                {
                    return Resources.AppResource.AssetMaintenanceFormB;
                }
                else if (Status.ToLower() == "s")
                {
                    return Resources.AppResource.AssetMaintenanceFormS;
                }
                else if (Status.ToLower() == "f")
                {
                    return Resources.AppResource.AssetMaintenanceFormF;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        public string StatusName { get; set; }
        public int? RequestOfficerId { get; set; }
        public string RequestOfficerName { get; set; }
        public DateTime RequestDate { get; set; }
        /// <summary>
        /// RequestDate is not nullable, so an unset form passes DateTime.MinValue to
        /// Helpers.Utility.ToDateFormat.
        /// </summary>
        public string DisplayRequestDate { get { return Helpers.Utility.ToDateFormat(RequestDate, ""); } }
        public int? ReceiveOfficerId { get; set; }
        public string ReceiveOfficerName { get; set; }
        public DateTime? ReceiveDate { get; set; }
        /// <summary>
        /// Running is nullable here, unlike in ERPAssetRequisition, where it is a plain int that
        /// reads 0 when unset.
        /// </summary>
        public int? Running { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public string RequestOrganizationName { get; set; }
        public int? RequestDivisionId { get; set; }
        public string RequestDivisionAbb { get; set; }
        public string RequestDivisionName { get; set; }
        public int? RequestDirectorId { get; set; }
        public string RequestDirectorName { get; set; }
        public int? ReceiveDirectorId { get; set; }
        public string ReceiveDirectorName { get; set; }
        public List<ERPAssetMaintenanceFormItemData> ItemDatas { get; set; }
        public List<ERPAssetAttachment> FileDatas { get; set; }
    }


    public class ERPAssetMaintenanceFormItemData
    {
        public int Id { get; set; }
        /// <summary>
        /// The item audit fields CreateBy and CreateOn are non-nullable and default to 0 and
        /// DateTime.MinValue when not set.
        /// </summary>
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int AssetMaintenanceFormId { get; set; }
        public int AssetId { get; set; }
        public string AssetCode { get; set; }
        public string assetNumberGfmis { get; set; }
        public string AssetDetail { get; set; }
        /// <summary>
        /// Null when AssetDetail is null. Otherwise each "\n" is replaced with Environment.NewLine,
        /// so "x\ny" keeps its line break in the platform's own form.
        /// </summary>
        public string AssetDetailDisplay { get { return AssetDetail?.Replace("\n", Environment.NewLine); } }
        public string maintenanceDetail { get; set; }
    }
}
