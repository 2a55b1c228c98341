/*
 * One lookup entry carrying a numeric id, a display name and a string value.
 */
namespace CloudTAAPIv4.Models
{
    public class EnumViewDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
