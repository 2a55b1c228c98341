/*
 * Holds an id, a text and a description for a simple list item.
 */
namespace MobileTAv4.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
