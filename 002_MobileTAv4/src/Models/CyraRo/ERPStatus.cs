/*
 * A status code paired with its display name.
 */
namespace MobileTAv4.Models.CyraRo
{
    public class ERPStatus
    {
        public string Value { get; set; }
        public string Name { get; set; }
    }
}
