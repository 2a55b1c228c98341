/*
 * View of one organization approver, holding flow type, employee names, approval level, audit
 * fields and a thumbnail image. It implements INotifyPropertyChanged, but only the thumbnail
 * setter raises PropertyChanged, so a bound view refreshes when the picture changes but not when
 * other properties change. isNotify is computed from approverLevel rather than stored.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CloudTAAPIv4.Models
{
    public class OrganizationApproverViewDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for thumbnail; set it through the property so that listeners are notified.
        /// </summary>
        private byte[] _thumbnail;

        /// <summary>
        /// FlowType
        /// </summary>
        public int flowType { get; set; }
        /// <summary>
        /// รหัสพนักงาน
        /// </summary>
        public string employeeId { get; set; }
        /// <summary>
        /// ชื่อพนักงาน
        /// </summary>
        public string employeeFirstname { get; set; }
        /// <summary>
        /// นามสกุลพนักงาน
        /// </summary>
        public string employeeLastname { get; set; }

        public string employeeLocalFirstname { get; set; }
        public string employeeLocalLastname { get; set; }

        /// <summary>
        /// รูปประจำตัว
        /// </summary>
        public byte[] thumbnail
        {
            get
            {
                return _thumbnail;
            }
            set
            {
                _thumbnail = value;
                OnPropertyChanged("thumbnail");
            }
        }

        /// <summary>
        /// หน่วยองค์กร
        /// </summary>
        public int organizationId { get; set; }
        /// <summary>
        /// ระดับการอนุมันติ (1,2,3,)
        /// </summary>
        public int approverLevel { get; set; }


        #region Audit
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }

        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }

        public string employeeFullname { get; set; }
        #endregion

        /// <summary>
        /// True when the level is zero or below: 0 or -1 gives true, while 1 gives false.
        /// </summary>
        public bool isNotify => approverLevel <= 0;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers, the null-conditional call does nothing; CallerMemberName fills in
        /// the name when the argument is omitted.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
