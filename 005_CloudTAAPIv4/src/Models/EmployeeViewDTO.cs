using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CloudTAAPIv4.Models
{
    public class EmployeeViewDTO : INotifyPropertyChanged
    {
        public string id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string localFirstName { get; set; }
        public string localLastName { get; set; }
        public byte gender { get; set; }
        public string position { get; set; }
        public List<EmployeeOrganizationDetail> organizations { get; set; }
        public List<string> roles { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
        public string preferLanguage { get; set; }
        public DateTimeOffset? lockAccountUntil { get; set; }
        public DateTime? startWorkingDate { get; set; }
        public DateTime? endWorkingDate { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }
        public string telephoneNo { get; set; }
        public bool isActive { get; set; }
        public string remark { get; set; }
        public byte[] picture { get; set; }
        byte[] _thumbnail;
        /// <summary>
        /// Setting this raises PropertyChanged with the name thumbnail, taken from
        /// CallerMemberName.
        /// </summary>
        public byte[] thumbnail
        {
            get { return _thumbnail; }
            set
            {
                _thumbnail = value;
                OnPropertyChanged();
            }
        }

        byte[] _croppedPicture;
        /// <summary>
        /// Notifies like thumbnail. The plain picture property above does not notify.
        /// </summary>
        public byte[] croppedPicture
        {
            get { return _croppedPicture; }
            set
            {
                _croppedPicture = value;
                OnPropertyChanged();
            }
        }

        public int? x { get; set; }
        public int? y { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
        /// <summary>
        /// Joins with one space. Null names become empty, so a missing lastName leaves a trailing
        /// space.
        /// </summary>
        public string fullname => $"{firstName} {lastName}";
        public string localFullname => $"{localFirstName} {localLastName}";
        /// <summary>
        /// Returns the name of the first organization flagged isDefault, in list order. For
        /// example, A not default, then B and C both default, gives B. Null comes back when the
        /// list is null, when no entry is default, or when that entry's name is null.
        /// </summary>
        public string defaultOrganization
        {
            get
            {
                return this.organizations?.FirstOrDefault(x => x.isDefault)?.organizationName;
            }
        }

        /// <summary>
        /// The getter falls back to DateTime.Now, so an unset date reads as the current local time
        /// and changes from one read to the next. The setter always stores a value, so HasValue
        /// becomes true.
        /// </summary>
        public DateTime startWorkingDateNotNull
        {
            get
            {
                return startWorkingDate.HasValue ? startWorkingDate.Value : DateTime.Now;
            }
            set
            {
                startWorkingDate = value;
            }
        }
        /// <summary>
        /// Same rule as startWorkingDateNotNull: an unset end date reads as now, and setting it
        /// always stores a value.
        /// </summary>
        public DateTime endWorkingDateNotNull
        {
            get
            {
                return endWorkingDate.HasValue ? endWorkingDate.Value : DateTime.Now;
            }
            set
            {
                endWorkingDate = value;
            }
        }
        /// <summary>
        /// MemberwiseClone copies fields shallowly. The lists, byte arrays and the PropertyChanged
        /// delegate are shared with the original, so the clone notifies the same subscribers.
        /// </summary>
        public EmployeeViewDTO Clone()
        {
            return this.MemberwiseClone() as EmployeeViewDTO;
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the event into a local before the null check, so a concurrent unsubscribe cannot
        /// null it between the check and the call.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handle = PropertyChanged;
            if (handle != null)
            {
                handle(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// One organization membership, with its name, default and leader flags, and display order. The
    /// defaultOrganization lookup above reads the isDefault flag.
    /// </summary>
    public class EmployeeOrganizationDetail
    {
        public int organizationId { get; set; }
        public string organizationName { get; set; }
        public bool isDefault { get; set; }
        public bool isLeader { get; set; }
        public int displayOrder { get; set; }
    }
}
