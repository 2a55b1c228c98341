/*
 * Base class giving derived models created and updated user names with offset-aware timestamps.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class ModelBase
    {
        public string CreatedUser { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string UpdatedUser { get; set; }
        public DateTimeOffset UpdatedTime { get; set; }
    }
}
