/*
 * Pairs a piece of display text with the colour to draw it in.
 */
using Xamarin.Forms;
namespace MobileTAv4.ViewModels
{
    public class ManagerDisplayData
    {
        public string Text { get; set; }
        public Color Color { get; set; }
    }
}
