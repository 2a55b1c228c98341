/*
 * Worker entity with a name, a description, audit fields and its jobs.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models.Processes
{
    public class Worker
    {
        public Worker()
        {
            // Jobs starts as an empty set, so it is non-null on new instances until replaced.
            Jobs = new HashSet<Job>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CreatedUser { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string UpdatedUser { get; set; }
        public DateTimeOffset UpdatedTime { get; set; }
        public  ICollection<Job> Jobs { get; set; }
    }
}
