/*
 * A picture sent as a string with an optional crop rectangle, and no employee id.
 */
namespace CloudTAAPIv4.Models
{
    public class PictureUpdateDTO
    {
        public string Picture { get; set; }
        public int? X { get; set; }
        public int? Y { get; set; }
        public int? Width { get; set; }
        public int? Height { get; set; }
    }

}
