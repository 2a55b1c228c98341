/*
 * Shift period detail page data: the selectable overtime rates as decimals.
 */
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class ShiftPeriodDetailPageData
    {
        public List<decimal> OvertimeRateSelection { get; set; }
    }
}
