/*
 * Extends the employee filter with a nested clocking condition: a nullable date range, lists of
 * in/out modes and clocking types, one device id, a project and options for pictures and sort
 * order.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class ClockingFilterDTO: EmployeeFilterConditionDTO
    {
        public ClockingCondition clocking
        {
            get;set;
        }
    }
    public class ClockingCondition
    {
        public DateTime? from { get; set; }
        public DateTime? to { get; set; }
        public string[] inOutMode { get; set; }
        public string[] clockingType { get; set; }
        public string deviceId { get; set; }
        public bool loadPicture { get; set; }
        public int? projectId { get; set;  }
        public bool descensing { get; set;  }
    }

}
