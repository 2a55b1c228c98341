/*
 * Observable row for one asset in a tracking session, with derived properties for binding.
 * TrackStatus feeds TrackStatusColor, and Usable feeds AssetStatusDisplay and AssetStatusColor.
 * The stored properties are plain auto-properties that raise no change notice. After changing
 * TrackStatus or Usable, a caller has to call the matching Raise method so bound views refresh.
 */
using System;

using Xamarin.Forms;

using MobileTAv4.Resources;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Models.CyraRo
{
    public class ERPAssetTrackItem : BaseViewModel
    {
        public int Id { get; set; }
        public int? AssetTrackId { get; set; }
        public int? ReferenceId { get; set; }
        public int? AssetId { get; set; }
        public int? OrganizationId { get; set; }
        public int? AssetRoomId { get; set; }
        public DateTime? CountTimeStamp { get; set; }
        public string TrackStatus { get; set; }
        /// <summary>
        /// A case-insensitive "y", "n" or "w" selects the app resource colour AssetStatusY,
        /// AssetStatusN or AssetStatusW, and the cast needs each key to hold a Color. Any other
        /// value, null or empty gives Transparent.
        /// </summary>
        public Color TrackStatusColor 
        {
            get 
            {
                var isY = !string.IsNullOrEmpty(TrackStatus) && TrackStatus.ToLower() == "y";
                var isN = !string.IsNullOrEmpty(TrackStatus) && TrackStatus.ToLower() == "n";
                var isW = !string.IsNullOrEmpty(TrackStatus) && TrackStatus.ToLower() == "w";
                if (isY) { return (Color)Application.Current.Resources["AssetStatusY"]; }
                if (isN) { return (Color)Application.Current.Resources["AssetStatusN"]; }
                if (isW) { return (Color)Application.Current.Resources["AssetStatusW"]; }
                return Color.Transparent;
            }
        }
        public string Usable { get; set; }
        /// <summary>
        /// A case-insensitive Usable code "y", "n" or "e" selects the usable, damaged or unused
        /// text; anything else gives an empty string.
        /// </summary>
        public string AssetStatusDisplay 
        {
            get
            {
                var isUsable = !string.IsNullOrEmpty(Usable) && Usable.ToLower() == "y";
                var isUnusable = !string.IsNullOrEmpty(Usable) && Usable.ToLower() == "n";
                var isUnused = !string.IsNullOrEmpty(Usable) && Usable.ToLower() == "e";
                if (isUsable) { return AppResource.AssetTrakingStatusUsable; }
                if (isUnusable) { return AppResource.AssetTrakingStatusDamaged; }
                if (isUnused) { return AppResource.AssetTrakingStatusUnused; }
                return string.Empty;
            }
        }
        /// <summary>
        /// Uses the same codes as AssetStatusDisplay, mapped to fixed green, red and grey; anything
        /// else gives black.
        /// </summary>
        public Color AssetStatusColor 
        {
            get
            {
            var isUsable = !string.IsNullOrEmpty(Usable) && Usable.ToLower() == "y";
            var isUnusable = !string.IsNullOrEmpty(Usable) && Usable.ToLower() == "n";
            var isUnused = !string.IsNullOrEmpty(Usable) && Usable.ToLower() == "e";
            if (isUsable) { return Color.FromHex("#00a000"); }
            if (isUnusable) { return Color.FromHex("#c00000"); }
            if (isUnused) { return Color.FromHex("#808080"); }
            return Color.Black;
            }
        }
        public int? CurrentAssetRoomId { get; set; }
        public int? CurrentOrganizationId { get; set; }
        public string Room { get; set; }
        public string UseDescription { get; set; }
        public string Remark { get; set; }
        public string AssetCode { get; set; }
        public string AssetSpecBrand { get; set; }
        public string AssetSpecBrandDisplay 
        {
            get
            {
            // Turns each line feed into the platform newline; a null value stays null.
            return AssetSpecBrand?.Replace("\n", Environment.NewLine);
            }
        }

        public int AssetClassid { get; set; }
        public string AssetClassNameThai { get; set; }

        /// <summary>
        /// Both Raise methods only signal listeners and change no data.
        /// </summary>
        public void RaisePropertyChangeForTrackStatusColor() => OnPropertyChanged(nameof(TrackStatusColor));
        public void RaisePropertyChangeForAssetStatusDisplayAndColor()
        {
            OnPropertyChanged(nameof(AssetStatusDisplay));
            OnPropertyChanged(nameof(AssetStatusColor));
        }
    }
}
