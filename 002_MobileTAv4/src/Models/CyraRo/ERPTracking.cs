/*
 * Asset tracking round with code, optional start and end dates, status, remark and budget year.
 */
using System;

using MobileTAv4.Helpers;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPTracking
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Status { get; set; }
        public string Remark { get; set; }
        public int BudgetYear { get; set; }

        /// <summary>
        /// A fixed Thai phrase around both dates, with a fixed Thai placeholder for any date not
        /// set.
        /// </summary>
        public string TrackPeriod => $"ตั้งแต่วันที่ {(StartDate.HasValue ? Utility.ToDateFormat(StartDate.Value) : "ไม่ได้กำหนด")} ถึง {(EndDate.HasValue ? Utility.ToDateFormat(EndDate.Value) : "ไม่ได้กำหนด")}";
    }
}
