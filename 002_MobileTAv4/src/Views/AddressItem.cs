/*
 * Holds one address entry for a selectable list: a title, address text, country code, optional
 * preset code and optional raw and daylight offsets. Selection drives the row's background.
 * Setting IsSelected raises PropertyChanged only for BackColor, so a bound view repaints the row,
 * while no other property sends change notifications.
 */
using MobileTAv4.Models.GoogleGeocodeModel;
using MobileTAv4.Resources;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class AddressItem : INotifyPropertyChanged
    {
        bool _selected;

        public bool IsPreset { get; set; }

        public string PresetCode { get; set; }

        public string Title { get; set; }

        public string Address { get; set; } = string.Empty;

        public string CountryCode { get; set; }

        public int? rawOffset { get; set; }

        public int? dstOffset { get; set; }



        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;

                // Announces BackColor rather than IsSelected, because the color is derived from
                // selection; it fires on every set, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BackColor)));
            }
        }
        public Xamarin.Forms.Color BackColor
        {
            get
            {
                if (IsSelected)
                {
                    return Xamarin.Forms.Color.LightGray;
                }
                else
                {
                    return Xamarin.Forms.Color.White;
                }
            }
        }
    }
}
