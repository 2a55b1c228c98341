/*
 * Represents one side-menu entry whose setters derive its appearance. A parent id indents the
 * entry, the header and selected flags choose its background color, expanding a category rotates
 * its arrow, and a badge count switches the badge on or off. Change notifications go through the
 * inherited view-model helpers, so bound views follow each of these derived values.
 */
using MobileTAv4;

namespace MobileTAv4.Models
{
    public class HomeMenuItem : ViewModels.BaseViewModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Setting a value marks the entry as a child and indents it to a left padding of 45.
        /// Setting it back to null leaves the padding as it was.
        /// </summary>
        private int? _parentId;
        public int? ParentId
        {
            get => _parentId;
            set
            {
                if (value.HasValue)
                {
                    this.MenuPadding = new Xamarin.Forms.Thickness(45, 10, 15, 10);
                }
                SetProperty(ref _parentId, value);
            }
        }
        public MenuItemType MenuType { get; set; }
        private string _menutitle;
        public string MenuTitle
        {
            get => _menutitle;
            set { _menutitle = value; OnPropertyChanged(nameof(MenuTitle)); }
        }
        private bool _hasChild;
        public bool HasChild
        {
            get => _hasChild;
            set { SetProperty(ref _hasChild, value); }
        }
        /// <summary>
        /// Default icon name, used when no other icon is assigned.
        /// </summary>
        public string Icon { get; set; } = "fas-circle";
        private Xamarin.Forms.Color _backColor = Xamarin.Forms.Color.FromHex("#282828");
        /// <summary>
        /// Only this class and its subclasses assign this, through IsHeader and Selected, so the
        /// color always follows from those two flags.
        /// </summary>
        public Xamarin.Forms.Color BackColor { get => _backColor; protected set => SetProperty(ref _backColor, value); }

        private bool _isHeader;
        public bool IsHeader
        {
            get => _isHeader;
            // The background is set before the flag is stored, so setting this while Selected is
            // true replaces the selected color with the header or default color.
            set
            {
                if (value == true)
                {
                    this.BackColor = Xamarin.Forms.Color.FromHex("#343434");
                }
                else
                {
                    this.BackColor = Xamarin.Forms.Color.FromHex("#282828");
                }
                SetProperty(ref _isHeader, value);
            }
        }
        private double _rotate;
        /// <summary>
        /// Angle in degrees for the expand arrow: 90 when an expanded category is open, otherwise
        /// 0.
        /// </summary>
        public double Rotate { get => _rotate; private set => SetProperty(ref _rotate, value); }
        private bool _expanded;
        public bool Expanded
        {
            get => _expanded;
            // HasChild is read when this is assigned, so it must be set first. An entry without
            // children keeps Rotate at 0 even if Expanded becomes true.
            set
            {
                if (HasChild && value == true) //เป็น category และ expanded
                {
                    Rotate = 90;
                }
                else
                {
                    Rotate = 0;
                }
                SetProperty(ref _expanded, value);
            }
        }
        /// <summary>
        /// Default padding of 15 left and right and 10 top and bottom. ParentId widens the left
        /// side for child entries.
        /// </summary>
        private Xamarin.Forms.Thickness _menuPadding = new Xamarin.Forms.Thickness(15, 10);
        public Xamarin.Forms.Thickness MenuPadding { get => _menuPadding; set => SetProperty(ref _menuPadding, value); }
        /// <summary>
        /// Does nothing for entries without children, so plain entries never change their expanded
        /// state.
        /// </summary>
        public void ToggleExpand()
        {
            if (this.HasChild)
            {
                this.Expanded = !this.Expanded;
            }
        }
        bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                // When an entry is deselected it goes back to the header color if IsHeader is
                // true, and otherwise to the default color.
                if (value)
                {
                    this.BackColor = Xamarin.Forms.Color.FromHex("#428DE1");
                }
                else
                {
                    this.BackColor = this.IsHeader ? Xamarin.Forms.Color.FromHex("#343434") : Xamarin.Forms.Color.FromHex("#282828");
                }
                SetProperty(ref _selected, value);
            }
        }

        private bool _hasBadge = false;
        public bool HasBadge
        {
            get => _hasBadge;
            set
            {
                SetProperty(ref _hasBadge, value);
            }
        }
        private int _badgeCount = 0;
        public int BadgeCount
        {
            get => _badgeCount;
            // HasBadge is derived after the count is stored. For example, 3 turns the badge on,
            // while 0 or any negative count turns it off.
            set
            {
                SetProperty(ref _badgeCount, value);
                HasBadge = _badgeCount > 0;
            }
        }
    }
}
