using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public enum HintPosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    public enum HintSize
    {
        Small,
        Big
    }

    /// <summary>
    /// One entry of a HintView: a coloured square and its text. Transparent, the default, shows
    /// no square.
    /// </summary>
    public class HintData
    {
        public Color Color { get; set; } = Color.Transparent;
        public string Detail { get; set; }
    }

    /// <summary>
    /// Where a HintView sits, how it lays its entries out and how opaque it is.
    /// </summary>
    public class HintOption
    {
        public HintPosition Position { get; set; }
        public HintSize Size { get; set; }
        public double Opacity { get; set; }
    }
}
