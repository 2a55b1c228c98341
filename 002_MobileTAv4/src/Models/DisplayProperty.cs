/*
 * Holds measured screen metrics and derives the screen size in scaled units, from which it flags
 * short screens.
 */
namespace MobileTAv4.Models
{
    public class DisplayProperty
    {
        public int HeightPx { get; set; }
        public int WidthPx { get; set; }
        public double Scale { get; set; }
        public double Xdpi { get; set; }
        public double Ydpi { get; set; }
        public double WidthPerInches { get; set; }
        public double HeightPerInches { get; set; }
        public double WidthInInches { get; set; }
        public double HeightInInches { get; set; }
        public double SizeInInches { get; set; }

        public double WidthByScale
        {
            get
            {
                // A zero Scale yields 0 instead of dividing by zero; otherwise e.g. 1920 px at
                // scale 3 gives 640.
                if (Scale == 0) return 0;
                return WidthPx / Scale;
            }
        }

        public double HeightByScale
        {
            get
            {
                if (Scale == 0) return 0;
                return HeightPx / Scale;
            }
        }

        public bool IsLowHeightScreen
        {
            // An unset Scale makes the height 0, so the screen counts as low; 1800 px at scale 3
            // gives 600, which is below 620.
            get { return HeightByScale < 620; }
        }
    }
}
