/*
 * Provides bindable rows for organization screens. OrganizationTreeItem is one node of a tree
 * drawn as a flat list: Level sets its indentation, IsExpanded sets its arrow angle, and IsFocused
 * sets its highlight. OrganizationEmployeeBinding is an employee row whose leader flag sets the
 * label of its manager action. OrgEmpModel is a single row that is either an organization or an
 * employee, with its title, icon and colors computed from its flags, and it raises its own change
 * notifications.
 */
using MobileTAv4;
using System.Collections.Generic;
using Xamarin.Forms;
using MobileTAv4.Resources;
using CloudTAAPIv4.Models;

namespace MobileTAv4.Models
{
    public class OrganizationTreeItem : ViewModels.BaseViewModel
    {
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public int Level { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }
        public bool HasChild { get; set; }
        /// <summary>
        /// Ids of this node's ancestors, kept alongside the node rather than computed by it.
        /// </summary>
        public List<int> ParentLine { get; set; }

        /// <summary>
        /// Nodes start expanded, with Rotate set to 0.
        /// </summary>
        private bool _isExpanded = true;
        /// <summary>
        /// The arrow angle is set to 0 when expanded and -90 when collapsed. It goes through
        /// Rotate, so that change is notified too.
        /// </summary>
        public bool IsExpanded { get => _isExpanded; set { _isExpanded = value; Rotate = _isExpanded ? 0 : -90; ; OnPropertyChanged(nameof(IsExpanded)); } }

        private double _rotate;
        public double Rotate { get => _rotate; set { _rotate = value; OnPropertyChanged(nameof(Rotate)); } }
        public bool Disabled { get; set; }
        /// <summary>
        /// Left indentation is 10 per level, so a node at Level 3 is inset by 30. It is computed on
        /// every read, and Level raises no notification.
        /// </summary>
        public Thickness Padding => new Thickness(this.Level * 10, 0, 0, 0);
        public Color ForeColor
        {
            // Looks up the color in the application's resource dictionary on every read, so
            // Application.Current and both keys must exist when this is bound.
            get
            {
                if (!Disabled)
                    return (Color)Xamarin.Forms.Application.Current.Resources["pixelBlack"];
                else
                    return (Color)Xamarin.Forms.Application.Current.Resources["pixelGray"];
            }
        }
        /// <summary>
        /// For example, Code "A01" and Name "Sales" give "[A01] Sales". An empty code gives just
        /// the name.
        /// </summary>
        public string FullName => string.IsNullOrEmpty(this.Code) ? Name : $"[{this.Code}] {Name}";
        private Color _backColor = Color.White;
        public Color BackColor
        {
            get => _backColor;
            set
            {
                _backColor = value;
                OnPropertyChanged(nameof(BackColor));
            }
        }
        private bool _isFocused;
        public bool IsFocused
        {
            get => _isFocused;
            set
            {
                _isFocused = value;
                // Focus switches the row between the highlight color and white. The BackColor
                // setter raises its own notification.
                this.BackColor = _isFocused ? Color.FromHex("#aed2f5") : Color.White;
                OnPropertyChanged(nameof(IsFocused));
            }
        }
    }
    public class OrganizationEmployeeBinding : ViewModels.BaseViewModel
    {
        private int _organizationId;
        public int OrganizationId { get => _organizationId; set { _organizationId = value; OnPropertyChanged(nameof(OrganizationId)); } }
        private string _employeeId;
        public string EmployeeId { get => _employeeId; set { _employeeId = value; OnPropertyChanged(nameof(EmployeeId)); } }
        private string _fullName;
        public string FullName { get => _fullName; set { _fullName = value; OnPropertyChanged(nameof(FullName)); } }
        private byte[] _thumbnail;
        public byte[] thumbnail { get => _thumbnail; set { _thumbnail = value; OnPropertyChanged(nameof(thumbnail)); } }
        private bool _isLeader;
        /// <summary>
        /// The action label is set to the opposite of the current state: a leader gets the unassign
        /// text and a non-leader gets the assign text.
        /// </summary>
        public bool IsLeader { get => _isLeader; set { _isLeader = value; AssignManagerText = _isLeader ? AppResource.UnassignManager : AppResource.AssignManager; OnPropertyChanged(nameof(IsLeader)); } }
        private string _assignManagerText;
        public string AssignManagerText { get => _assignManagerText; set { _assignManagerText = value; OnPropertyChanged(nameof(AssignManagerText)); } }
        private int _displayOrder;
        public int DisplayOrder { get => _displayOrder; set { _displayOrder = value; OnPropertyChanged(nameof(DisplayOrder)); } }
    }
    /// <summary>
    /// Implements change notification directly instead of inheriting it. Only Picture, ContextIcon,
    /// IsSelectionMode, DisableSelect and BackColor notify. The computed properties are read fresh,
    /// but they raise no notification when the flags they depend on change.
    /// </summary>
    public class OrgEmpModel : System.ComponentModel.INotifyPropertyChanged
    {
        public bool IsCompany { get; set; }
        public bool IsParentOrg { get; set; }
        public bool IsOrg { get; set; }
        /// <summary>
        /// An organization row shows its name. An employee row shows the id and name, for example
        /// "E01 : Name".
        /// </summary>
        public string DisplayTitle => IsOrg ? OrgName : $"{EmpId} : {EmpFullname}";
        /// <summary>
        /// IsParentOrg is checked first, so a parent row gets the reply icon even if IsCompany is
        /// also true. Otherwise a company gets the home icon and any other organization gets the
        /// sitemap icon.
        /// </summary>
        public string OrgIcon => IsParentOrg ? "fas-reply" : (IsCompany ? "fas-home" : "fas-sitemap");
        public Color OrgIconBackColor => IsParentOrg ? (Color)Xamarin.Forms.Application.Current.Resources["pixelBlue"] : (Color)Xamarin.Forms.Application.Current.Resources["pixelGreen"];
        public string AssignManagerText => !IsManager ? AppResource.AssignManager : AppResource.UnassignManager;
        public int OrgId { get; set; }
        public int? OrgParentId { get; set; }
        public int OrgDisplayOrder { get; set; }
        public string OrgName { get; set; }
        public string OrgCode { get; set; }
        /// <summary>
        /// For example, "Sales (A01)" when a code exists, or just "Sales" when it does not.
        /// </summary>
        public string OrgNameFull => !string.IsNullOrEmpty(OrgCode) ? $"{OrgName} ({OrgCode})" : OrgName;
        public string EmpId { get; set; }
        public string EmpFullname { get; set; }
        public bool IsManager { get; set; }
        private byte[] _picture;
        public byte[] Picture { get => _picture; set { _picture = value; OnPropertyChanged(nameof(Picture)); } }
        private string _contextIcon = "fas-ellipsis-v";
        public string ContextIcon { 
            get => _contextIcon; 
            set 
            { 
                _contextIcon = value;
                // Assigning any icon also resets BackColor: light gray for the move icon and
                // transparent for all others. This overwrites a color that was set directly.
                BackColor = _contextIcon == "fas-arrows-alt" ? Color.LightGray : Color.Transparent;
                OnPropertyChanged(nameof(ContextIcon)); 
            } 
        }
        private bool _isSelectionMode;
        public bool IsSelectionMode { get => _isSelectionMode; set { _isSelectionMode = value; OnPropertyChanged(nameof(IsSelectionMode)); } }
        private bool _disableSelect;
        public bool DisableSelect { get => _disableSelect; set { _disableSelect = value; OnPropertyChanged(nameof(DisableSelect)); } }
        private Color _backColor = Color.Transparent;
        public Color BackColor
        {
            get => _backColor;
            set
            {
                _backColor = value;
                OnPropertyChanged(nameof(BackColor));
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the property name when it is omitted. The setters in this
        /// class pass it explicitly with nameof.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
