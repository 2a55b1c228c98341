/*
 * Declares location members using Plugin.Geolocator types: an availability check, async start with
 * a millisecond interval, async stop, the last Position, and a PositionChanged event.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Services
{
    public interface IGoogle
    {
        bool IsGoogleServiceAvialable();
        Task StartFuseLoactionMonitorAsync(int intervalMilisec);
        Task StopFuseLoactionMonitorAsync();
        Task<Position> GetLastLocationFromDeviceAsync();
        event EventHandler<PositionResultEventArgs> PositionChanged;
    }

}
