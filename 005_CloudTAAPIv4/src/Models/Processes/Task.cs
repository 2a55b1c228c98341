/*
 * Task entity whose string fields are named for the parts of an HTTP request, plus audit fields
 * and its jobs.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models.Processes
{
    public class Task
    {
        public Task()
        {
			// An empty set keeps Jobs non-null on new instances; Job does not override Equals, so
			// the set compares jobs by reference.
			Jobs = new HashSet<Job>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Method { get; set; }
        public string BaseUrl { get; set; }
        public string Path { get; set; }
        public string Header { get; set; }
        public string QueryString { get; set; }
        public string Body { get; set; }
        public string CreatedUser { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string UpdatedUser { get; set; }
        public DateTimeOffset UpdatedTime { get; set; }
        public  ICollection<Job> Jobs { get; set; }
    }
}
