/*
 * Pairs a region with the time it was last seen.
 */
using System;

namespace MobileTAv4.Services.BeaconServices
{
    public class XRegionCache
    {
        public XRegion Region { get; set; }
        public DateTimeOffset LastPing { get; set; }
    }
}
