using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Request to check a shift change before it is saved; newShiftId and newShiftType are ints, so
    /// an absent value arrives as 0.
    /// </summary>
    public class ChangeShiftValidateDTO
    {

        /// <summary>
        /// Same employee key as in ChangeShiftAddDTO, so one form can feed both the check and the
        /// save.
        /// </summary>
        public string employeeId { get; set; }
        public string fromDate { get; set; }
        /// <summary>
        /// ShiftId ที่ต้องการ เปลี่ยนแปลง 
        /// </summary>
        public int newShiftId { get; set; }
        /// <summary>
        /// Shift Type ที่ต้องการ เปลี่ยนแปลง
        /// </summary>
        public int newShiftType { get; set; }
    }
}
