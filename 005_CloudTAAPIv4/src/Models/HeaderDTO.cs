/*
 * Holds one string key with its string value.
 */
namespace CloudTAAPIv4.Models
{
    public class HeaderDTO
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
