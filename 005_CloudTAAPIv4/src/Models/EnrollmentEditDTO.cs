
/*
 * Mirrors EnrollmentAddDTO field for field. The nullable numeric fields keep an omitted value
 * apart from an explicit zero after deserialization.
 */
namespace CloudTAAPIv4.Models
{
    public class EnrollmentEditDTO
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
