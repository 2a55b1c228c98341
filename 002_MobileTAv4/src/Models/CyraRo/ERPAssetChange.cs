/*
 * Describes one change record for an asset, with source and target organizations, reference and
 * link fields, invoice data and audit fields. A second class describes one asset row of a change
 * form. ChangeTypeDisplay and DisplayChangeDate are computed on each read from ChangeType and
 * ChangeDate, and every other member is a plain settable property.
 */
using System;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetChange
    {
        public int Id { get; set; }
        public int AssetId { get; set; }
        public string Code { get; set; }
        public DateTime RequestDate { get; set; }
        public string ReferenceCode { get; set; }
        public int? ChangeType { get; set; }
        /// <summary>
        /// Maps ChangeType to a resource text: 1 Borrow, 2 ReturnForm, 3 Transfer, 4 WriteOffTypeW,
        /// 5 WriteOffTypeD, 6 Requisition and 7 Return. Each match returns at once, so the trailing
        /// else only catches the remaining values: null, 0, 8 and negatives all give string.Empty.
        /// </summary>
        public string ChangeTypeDisplay
        {
            get
            {
                if (ChangeType == null)
                {
                    return string.Empty;
                }
                if (ChangeType == 1)
                {
                    return Resources.AppResource.Borrow;
                }
                if (ChangeType == 2)
                {
                    return Resources.AppResource.ReturnForm;
                }
                if (ChangeType == 3)
                {
                    return Resources.AppResource.Transfer;
                }
                if (ChangeType == 4)
                {
                    return Resources.AppResource.WriteOffTypeW;
                }
                if (ChangeType == 5)
                {
                    return Resources.AppResource.WriteOffTypeD;
                }
                if (ChangeType == 6)
                {
                    return Resources.AppResource.Requisition;
                }
                if (ChangeType == 7)
                {
                    return Resources.AppResource.Return;
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// ChangeTypeName is stored separately and is not kept in step with ChangeTypeDisplay.
        /// </summary>
        public string ChangeTypeName { get; set; }
        public DateTime ChangeDate { get; set; }
        /// <summary>
        /// Formats the non-nullable ChangeDate through Helpers.Utility.ToDateFormat with an empty
        /// second argument, so an unset record formats DateTime.MinValue.
        /// </summary>
        public string DisplayChangeDate { get { return Helpers.Utility.ToDateFormat(ChangeDate, "") ?? null; } }
        public DateTime? ReturnDate { get; set; }
        public int? SourceOrganizationId { get; set; }
        public string SourceOrganizationName { get; set; }
        public string SourceOrganizationAbb { get; set; }
        public string SourceUseDescription { get; set; }
        public int? TargetOrganizationId { get; set; }
        public string TargetOrganizationName { get; set; }
        public string TargetOrganizationAbb { get; set; }
        public string TargetUseDescription { get; set; }
        public string ReferenceTable { get; set; }
        /// <summary>
        /// ReferenceId is nullable but LinkId is not, so a record with no link reports LinkId 0
        /// rather than null.
        /// </summary>
        public int? ReferenceId { get; set; }
        public string LinkTable { get; set; }
        public int LinkId { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public double? Price { get; set; }
        public string Remark { get; set; }
        public string ReturnCode { get; set; }
        public string OfficerInChargeName { get; set; }
        public int? CreateBy { get; set; }
        public DateTime? CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
    }

    public class ERPAssetChangeFormItemData
    {
        public int Id { get; set; }
        public int CreateBy { get; set; }
        public DateTime CreateOn { get; set; }
        public int? UpdateBy { get; set; }
        public DateTime? UpdateOn { get; set; }
        public int AssetChangeFormId { get; set; }
        public int AssetId { get; set; }
        public int? Amount { get; set; }
        public int? OwnerOfficerId { get; set; }
        public string Remark { get; set; }
        public DateTime? ReturnDate { get; set; }
        public int? ReferenceBorrowItem { get; set; }
        public string AssetCode { get; set; }
        public string AssetSpecBrand { get; set; }
        /// <summary>
        /// This works like the other item classes: null stays null, and each "\n" in AssetSpecBrand
        /// is swapped for Environment.NewLine.
        /// </summary>
        public string AssetSpecBrandDisplay { get { return AssetSpecBrand?.Replace("\n", Environment.NewLine); } }
    }
}
