/*
 * Holds one snapshot of the location picker's state: the current position, a chosen preset, lists
 * of entered presets and looked-up addresses, flags for whether a location or a preset was picked,
 * and the timezone id and offset that were resolved for it.
 */
using System.Collections.Generic;

using CloudTAAPIv4.Models;
using static MobileTAv4.Services.LocationManager2;

namespace MobileTAv4.Models
{
    public class CurrentLocationData2
    {
        public int updateCount { get; set; }
        public CTALocation currentPosition { get; set; }
        public PresetLocationViewDTO preset { get; set; }
        public List<GeoModel> enteredPresets { get; set; }
        public List<GeoModel> geoAddresses { get; set; }

        public bool locationSelected { get; set; }
        public bool presetSelected { get; set; }
        public string timezoneId { get; set; }
        public int timezoneOffset { get; set; }
    }
}
