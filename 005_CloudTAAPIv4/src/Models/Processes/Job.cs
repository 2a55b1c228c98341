/*
 * Defines the scheduled job entity and its view shape. Each ties one worker to one task by id and
 * by reference, with an execution order, an async flag and a delay.
 */
using System;

namespace CloudTAAPIv4.Models.Processes
{
	public class Job
    {
		public int Id { get; set; }
		public int WorkerId { get; set; }
		public int TaskId { get; set; }
		public int ExecuteOrder { get; set; }
		public bool RunAsync { get; set; }
        public int Delay { get; set; }
        public string CreatedUser { get; set; }
		public DateTimeOffset CreatedTime { get; set; }
		public string UpdatedUser { get; set; }
		public DateTimeOffset UpdatedTime { get; set; }
        /// <summary>
        /// Inside this namespace, Task names the task class, not the threading Task; each Task and
        /// Worker holds its own Jobs, so references can loop back to this Job.
        /// </summary>
        public  Task Task { get; set; }
        public  Worker Worker { get; set; }
    }

	public class JobViewDTO
	{
		public int id { get; set; }
		public int workerId { get; set; }
		public int taskId { get; set; }
		public int executeOrder { get; set; }
		public bool runAsync { get; set; }
		public string createdUser { get; set; }
		public DateTimeOffset createdTime { get; set; }
		public string updatedUser { get; set; }
		public DateTimeOffset updatedTime { get; set; }

		public int delay { get; set; }
		public Task Task { get; set; }
		public Worker Worker { get; set; }
	}
}
