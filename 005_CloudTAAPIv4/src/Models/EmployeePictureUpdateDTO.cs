/*
 * Request body replacing one employee's picture, sent as a string, with an optional crop
 * rectangle.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeePictureUpdateDTO
    {
        public string employeeId { get; set; }
        public string picture { get; set; }
        public int? x { get; set; }
        public int? y { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }
    }
}
