/*
 * A type value paired with its name, plus a numeric id.
 */
namespace MobileTAv4.Models.CyraRo
{
    public class ERPType
    {
        public int Id { get; set; }
        public string Value { get; set; }
        public string Name { get; set; }
    }
}
