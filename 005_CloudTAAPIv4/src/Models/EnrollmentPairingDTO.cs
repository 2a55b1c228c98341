/*
 * Pairs a serial number and an enrollment number with an employee id.
 */
namespace CloudTAAPIv4.Models
{
    public class EnrollmentPairingDTO
    {
        public string serialNo { get; set; }
        public string enrollNo { get; set; }
        public string employeeId { get; set; }
    }
}
