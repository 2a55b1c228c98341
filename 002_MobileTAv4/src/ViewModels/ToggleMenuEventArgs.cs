using System;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Asks the page to open (Toggled) or close its slide menu, with or without animation.
    /// </summary>
    public class ToggleMenuEventArgs : EventArgs
    {
        public bool Toggled { get; }
        public bool Animation { get; }

        public ToggleMenuEventArgs(bool toggled, bool animation)
        {
            Toggled = toggled;
            Animation = animation;
        }
    }
}
