/*
 * Plain data for one bar: text labels, an integer value with its maximum, and a caption for the
 * value.
 */
namespace MobileTAv4.Models
{
    public class BarItem
    {
        public string Description { get; set; }
        public string SubDescription { get; set; }
        public int Value { get; set; }
        public int MaxValue { get; set; }
        public string ValueDescription { get; set; }
    }
}
