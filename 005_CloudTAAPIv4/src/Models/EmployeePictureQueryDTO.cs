/*
 * Query options for employee pictures: a picture type and an optional time filter.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeePictureQueryDTO
    {
        public string pictureType { get; set; }
        public DateTimeOffset? timeFilter { get; set; }
    }

}
