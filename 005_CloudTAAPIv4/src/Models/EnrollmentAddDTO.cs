
/*
 * Carries an enrollment to add on a device picked by serial number. The nullable privilege, verify
 * mode, department and group fields let a caller leave them unset rather than zero.
 */
namespace CloudTAAPIv4.Models
{
    public class EnrollmentAddDTO
    {
        public string serialNo { get; set; }
        public string enrollNo { get; set; }
        public string employeeId { get; set; }
        public string enrollName { get; set; }
        public string cardId { get; set; }
        public int? privilege { get; set; }
        public byte? verifyMode { get; set; }
        public string password { get; set; }
        public int? departmentId { get; set; }
        public int? groupId { get; set; }
    }
}
