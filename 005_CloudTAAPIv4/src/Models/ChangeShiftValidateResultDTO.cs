using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Result of a shift change check; old and new shifts are judged separately, each with its own
    /// flag and message.
    /// </summary>
    public class ChangeShiftValidateResultDTO
    {
        /// <summary>
        /// When false, oldShiftInvalidMessage holds the reason.
        /// </summary>
        public bool isOldShiftValid { get; set; }
        public bool isNewShiftValid { get; set; }

        /// <summary>
        /// ข้อความแจ้ง Error 
        /// </summary>
        public string oldShiftInvalidMessage { get; set; }
        /// <summary>
        /// ข้อความแจ้ง Error 
        /// </summary>
        public string newShiftInvalidMessage { get; set; }

  
        /// <summary>
        /// Name ของ Old Shift
        /// </summary>
        public string oldShiftName { get; set; }

        /// <summary>
        /// Start Time ของ Old Shift
        /// </summary>
        public TimeSpan? oldShiftStartWorkTime { get; set; }
        /// <summary>
        /// End Time ของ Old Shift
        /// </summary>
        public TimeSpan? oldShiftEndWorkTime { get; set; }

        /// <summary>
        /// Start Time ของ New Shift
        /// </summary>
        public TimeSpan? newShiftStartWorkTime { get; set; }

        /// <summary>
        /// End Time ของ New Shift
        /// </summary>
        public TimeSpan? newShiftEndWorkTime { get; set; }
    }
}
