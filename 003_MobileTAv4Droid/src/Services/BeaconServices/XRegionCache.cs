/*
 * Holds one XRegion together with the date, time and offset of its last ping.
 */
using System;
using MobileTAv4.Services.BeaconServices;
namespace MobileTAv4.Droid.Services.BeaconServices
{
    public class XRegionCache
    {
        public XRegion Region { get; set; }
        public DateTimeOffset LastPing { get; set; }
    }
}
