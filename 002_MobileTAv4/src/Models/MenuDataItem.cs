/*
 * Keeps the state of one side-menu row and works out its colours, spacing, font size and arrow
 * from that state. The Level, HasChild, IsSeperator, IsSelected and IsExpand setters pass
 * RaiseLook to SetProperty as the onChanged callback. That lets bindings refresh the computed look
 * properties. Title, IconSource, BadgeText and ShowBadge raise only their own names.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Models
{
    /// <summary>
    /// One row of the side menu. Level-1 rows show at once; level-2 rows show under the row whose
    /// Index equals their ParentIndex while it is expanded. Colours, padding and the arrow follow
    /// IsSelected, IsSeperator, Level and IsExpand.
    /// </summary>
    public class MenuDataItem : ViewModels.BaseViewModel
    {
        /// <summary>
        /// Index and ParentIndex are plain auto-properties that raise no change notice. A view
        /// bound to them won't refresh if they change later.
        /// </summary>
        public int Index { get; set; }
        public int ParentIndex { get; set; }

        /// <summary>
        /// A new row is level 1. Any level above 1 gets the indented padding, so a level 2 row has
        /// left padding 45 instead of 15.
        /// </summary>
        private int _level = 1;
        public int Level
        {
            get => _level;
            set { SetProperty(ref _level, value, onChanged: RaiseLook); }
        }

        private string _title;
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        private string _iconSource;
        public string IconSource { get => _iconSource; set => SetProperty(ref _iconSource, value); }

        public Type TargetType { get; set; }

        private bool _hasChild;
        public bool HasChild
        {
            get => _hasChild;
            set { SetProperty(ref _hasChild, value, onChanged: RaiseLook); }
        }

        private bool _isSeperator;
        public bool IsSeperator
        {
            get => _isSeperator;
            set { SetProperty(ref _isSeperator, value, onChanged: RaiseLook); }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set { SetProperty(ref _isSelected, value, onChanged: RaiseLook); }
        }

        private bool _isExpand;
        public bool IsExpand
        {
            get => _isExpand;
            set { SetProperty(ref _isExpand, value, onChanged: RaiseLook); }
        }

        private string _badgeText = string.Empty;
        public string BadgeText { get => _badgeText; set => SetProperty(ref _badgeText, value); }

        private bool _showBadge;
        public bool ShowBadge { get => _showBadge; set => SetProperty(ref _showBadge, value); }

        public bool ShowIcon => !IsSeperator;

        /// <summary>
        /// IsSelected is checked first, so a selected separator row still gets the selected colour.
        /// </summary>
        public Color BackgroundColor => IsSelected ? Color.FromHex("#3E3E3E") : (IsSeperator ? Color.FromHex("#343434") : Color.FromHex("#282828"));

        public Color ForeColor => IsSeperator ? Color.FromHex("#9E9E9E") : Color.White;

        public Color IconColor => IsSelected ? Color.FromHex("#0178d7") : Color.White;

        /// <summary>
        /// Level is the only input that changes the padding; level 1 and below all share the 15
        /// padding.
        /// </summary>
        public Thickness MenuPadding => Level > 1 ? new Thickness(45, 10, 15, 10) : new Thickness(15, 10, 15, 10);

        public Thickness TextMargin => IsSeperator ? new Thickness(0) : new Thickness(10, 0, 0, 0);

        public double IconSize => 20;

        public double FontSize => IsSeperator ? 14 : 16;

        /// <summary>
        /// Parents show an arrow pointing the way the row will move when tapped.
        /// </summary>
        public string NavIconSource => HasChild ? (IsExpand ? "fa-angle-up" : "fa-angle-down") : string.Empty;

        /// <summary>
        /// The computed properties have no setters, so a binding sees a new value only when this
        /// method raises their names. Any new computed look property must be added here. IconSize
        /// is constant and is left out.
        /// </summary>
        void RaiseLook()
        {
            OnPropertyChanged(nameof(ShowIcon));
            OnPropertyChanged(nameof(BackgroundColor));
            OnPropertyChanged(nameof(ForeColor));
            OnPropertyChanged(nameof(IconColor));
            OnPropertyChanged(nameof(MenuPadding));
            OnPropertyChanged(nameof(TextMargin));
            OnPropertyChanged(nameof(FontSize));
            OnPropertyChanged(nameof(NavIconSource));
        }
    }
}
