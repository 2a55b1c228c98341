/*
 * Describes one selectable language: its locale, language code and display text.
 */
namespace MobileTAv4.Models
{
    public class LangItem
    {
        public string Locale { get; set; }
        public string LangCode { get; set; }
        public string LangText { get; set; }
    }
}
