/*
 * User detail page data: language, timezone and role choices, plus the default timezone as a
 * string.
 */
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class UserDetailPageData
    {
        public List<string> DefaultLanguageSelection { get; set; }
        public string DefaultTimezone { get; set; }
        public List<TimeZoneInfoViewDTO> TimezoneSelection { get; set; }
        public List<string> RoleSelection { get; set; }
    }
}
