// Stand-in for XLabs.Platform.Device (package XLabs.Platform, not served here): IDevice, IDisplay and the
// inch conversions App reads; Display is a plain holder of the metrics the host gives it.
using System;

namespace XLabs.Platform.Device
{
    public interface IDisplay
    {
        int Height { get; }
        int Width { get; }
        double Xdpi { get; }
        double Ydpi { get; }
        double Scale { get; }
        double WidthRequestInInches(double inches);
        double HeightRequestInInches(double inches);
    }

    public interface IDevice
    {
        IDisplay Display { get; }
    }

    /// <summary>Screen metrics as the host reports them (pixels, dots per inch, density scale).</summary>
    public class Display : IDisplay
    {
        public Display(int height, int width, double xdpi, double ydpi, double scale)
        {
            Height = height;
            Width = width;
            Xdpi = xdpi;
            Ydpi = ydpi;
            Scale = scale;
        }

        public int Height { get; }
        public int Width { get; }
        public double Xdpi { get; }
        public double Ydpi { get; }
        public double Scale { get; }

        public double WidthRequestInInches(double inches) => inches * Xdpi / Scale;

        public double HeightRequestInInches(double inches) => inches * Ydpi / Scale;
    }

    public static class DisplayExtensions
    {
        public static double ScreenSizeInches(this IDisplay screen)
            => Math.Sqrt(Math.Pow(screen.ScreenWidthInches(), 2) + Math.Pow(screen.ScreenHeightInches(), 2));

        public static double ScreenWidthInches(this IDisplay screen) => screen.Width / screen.Xdpi;

        public static double ScreenHeightInches(this IDisplay screen) => screen.Height / screen.Ydpi;
    }
}
