/*
 * Holds the icon, icon size, width, background color and tap handler for one button in a swipe
 * strip.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class SwipeButton
    {
        public string icon { get; set; }
        public double IconSize { get; set; }
        public int width { get; set; }
        public Color color { get; set; }
        public EventHandler eventHandler { get; set; }
    }
}
