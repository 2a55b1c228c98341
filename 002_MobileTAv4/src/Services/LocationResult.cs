/*
 * Outcome of one location lookup: success flag, position and failure message.
 */
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Services
{
    public class LocationResult
    {
        public bool IsSuccess { get; set; }
        public Position Position { get; set; }

        public string Message { get; set; }
    }
}
