using System;

namespace MobileTAv4.Services
{
    /// <summary>
    /// Raises KeyboardShowing while listening; on iOS the event args are KeyboardHeightEventArgs.
    /// </summary>
    public interface IKeyboardNotifications
    {
        event EventHandler KeyboardShowing;
        void StartListening();
        void StopListening();
    }

    public class KeyboardHeightEventArgs : EventArgs
    {
        public double Height { get; }

        public KeyboardHeightEventArgs(double height)
        {
            Height = height;
        }
    }
}
