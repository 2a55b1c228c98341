/*
 * Holds labels and counts for leave quota: waiting, approved and remaining requests, plus the
 * total quota.
 */
namespace MobileTAv4.ViewModels
{
    public class LeaveQuotaData
    {
        public string ShiftDetail { get; set; }
        public string WaitRequestText { get; set; }
        /// <summary>
        /// The counts are nullable, so a missing number can stay unset instead of reading as zero.
        /// </summary>
        public int? WaitRequestNum { get; set; }
        public string ApprovedRequestText { get; set; }
        public int? ApprovedRequestNum { get; set; }

        public string RemainQuotaText { get; set; }
        public int? RemainQuotaNum { get; set; }
        public int? AllQuota { get; set; }
    }
}
