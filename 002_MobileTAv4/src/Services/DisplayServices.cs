/*
 * Reads screen metrics from the XLabs device resolved at construction and converts between pixels
 * and density-independent units using the display scale.
 */
using System;
using XLabs.Ioc;

namespace MobileTAv4.Services {
    public class DisplayServices {
        private XLabs.Platform.Device.IDisplay _display;

        public DisplayServices() {
            _display = XLabs.Ioc.Resolver.Resolve<XLabs.Platform.Device.IDevice>().Display;
        }

        public string GetDisplayInfo() {
            return string.Format("[Screen: Height={0}, Width={1}, Xdpi={2}, Ydpi={3} , Scale={4} , WidthPI={5} , HeightPI={6}]",
                _display.Height,
                _display.Width,
                _display.Xdpi,
                _display.Ydpi,
                _display.Scale,
                _display.WidthRequestInInches(1),
                _display.HeightRequestInInches(1));
        }

        /// <summary>
        /// Divides by Scale and rounds to the nearest integer: 300 pixels at scale 2.0 gives 150
        /// dp.
        /// </summary>
        public int PixelToDp(int pixel) {
            return Convert.ToInt32(pixel / _display.Scale);
        }

        public int DpToPixel(int dp) {
            return Convert.ToInt32(dp * _display.Scale);
        }
    }
}
