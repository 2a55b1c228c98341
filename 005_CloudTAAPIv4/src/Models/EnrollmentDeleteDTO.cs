
/*
 * Names one enrollment by its device serial and enrollment number.
 */
namespace CloudTAAPIv4.Models
{
    public class EnrollmentDeleteDTO
    {
        public string serialNo { get; set; }
        public string enrollNo { get; set; }
    }
}
