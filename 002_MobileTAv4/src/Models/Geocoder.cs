/*
 * GeoModel is a selectable location entry built either from a saved preset or from a looked-up
 * address, carrying coordinates, text and time zone offsets. Selection drives its background
 * colour through change notification. GeoCache pairs a position with a list of such entries, and
 * PresetDistanceMapping pairs a distance with a preset id.
 */
using CloudTAAPIv4.Models;
using Plugin.Geolocator.Abstractions;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace MobileTAv4.Models
{
    public class GeoModel:INotifyPropertyChanged
    {
        private bool _selected;        
        public double latitude { get; set; }
        public double longitude { get; set; }
        public PresetLocationViewDTO presetLocation { get; set; }
        public string title { get; set; }
        public string address { get; set; }
        public string tzId { get; set; }
        public string tzName { get; set; }
        public int tzRawOffset { get; set; }
        public int tzDstOffset { get; set; }

        /// <summary>
        /// Only the preset constructor sets presetLocation, so this tells the two kinds of entry
        /// apart.
        /// </summary>
        public bool IsPreset { get { return this.presetLocation != null;  } }

        public Color BackColor
        {
            get
            {
                return IsSelected ? Color.LightGray : Color.White;
            }
            
        }
        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                // Raises the change for BackColor, the value derived from this flag; no notice
                // names IsSelected itself.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BackColor"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public GeoModel(PresetLocationViewDTO preset)
        {
            this.latitude = preset.latitude;
            this.longitude = preset.longitude;
            this.title = preset.name;
            this.address = preset.location;
            presetLocation = preset;
            this.tzId = preset.timeZoneId;
            this.tzName = preset.timeZoneName;
            this.tzRawOffset = (int)preset.offset;
            this.tzDstOffset = (int)preset.dstOffset;
        }
        /// <summary>
        /// Address-based entry: title stays null and IsPreset is false.
        /// </summary>
        public GeoModel(LocationViewDTO geocoder)
        {
            this.latitude = geocoder.latitude;
            this.longitude = geocoder.longitude;
            this.address = geocoder.location;
            presetLocation = null;
            this.tzId = geocoder.timezoneId;
            this.tzName = geocoder.timezoneName;
            this.tzRawOffset = (int)geocoder.offset;
            this.tzDstOffset = (int)geocoder.dstOffset;
        }
        
        /// <summary>
        /// Shallow copy: presetLocation is shared with the original, and the PropertyChanged
        /// handlers are copied too, so the clone notifies the same subscribers.
        /// </summary>
        public GeoModel Clone()
        {
            return this.MemberwiseClone() as GeoModel;
        }
    }

    public class GeoCache
    {
        public Position position { get; set; }
        public List<GeoModel> geos { get; set; }
    }

    public class PresetDistanceMapping
    {
        public double distance { get; set; }
        public int presetId { get; set; }
        public PresetDistanceMapping(double dt, int id)
        {
            this.distance = dt;
            this.presetId = id;
        }
    }
}
