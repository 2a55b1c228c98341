/*
 * Uses the id and name of a location type as the edit input. The add input reuses it unchanged,
 * and the view adds created and updated audit fields.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class LocationTypeEditDTO
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class LocationTypeAddDTO : LocationTypeEditDTO
    {
    }

    public class LocationTypeViewDTO : LocationTypeEditDTO
    {
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }
}
