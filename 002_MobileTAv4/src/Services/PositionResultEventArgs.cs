using System;
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Services
{
    /// <summary>
    /// A position from the platform's fused location monitor (IGoogle.PositionChanged).
    /// </summary>
    public class PositionResultEventArgs : EventArgs
    {
        public Position Position { get; }

        public PositionResultEventArgs(Position position)
        {
            Position = position;
        }
    }
}
