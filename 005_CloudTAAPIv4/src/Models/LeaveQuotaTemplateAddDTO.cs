/*
 * Carries a new leave quota template with its per-type rules, plus a small pair naming a quota
 * type and its numeric code.
 */
using CloudTAAPIv4.Constant;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class LeaveQuotaTemplateAddDTO
    {
        public string name { get; set; }
        public bool isActive { get; set; }
        public List<LeaveQuotaForUpdateQuotaTemplateDTO> leaveQuotas { get; set; }
    }

    public class QuotaTypeDTO
    {
        public string quotaTypename { get; set; }
        public int quotaType { get; set; }
    }
}
