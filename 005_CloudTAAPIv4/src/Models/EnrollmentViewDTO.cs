/*
 * Enrollment records read from card readers. They are listed one per enrollment, or grouped under
 * each reader's serial number. The full view carries card, privilege, verify mode, password and
 * enroll data, plus the linked employee's names and audit fields. Computed properties build
 * display labels.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Holds one serial number's reader details with the enrollments under it.
    /// </summary>
    public class EnrollMentGroupBySerialViewDTO
    {
        public string serialNo { get; set; }
        public string readerName { get; set; }
        public int deviceTypeId { get; set; }
        public List<EnrollmentDetailViewDTO> enrollMents { get; set; }
    }
    public class EnrollmentDetailViewDTO
    {
        public string serialNo { get; set; }
        public string readerName { get; set; }
        public int deviceTypeId { get; set; }
        public string enrollNo { get; set; }
        public string enrollName { get; set; }
        /// <summary>
        /// Joins enrollNo and enrollName with a space. A null name leaves a trailing space, as in
        /// "15 ".
        /// </summary>
        public string displayName => $"{enrollNo} {enrollName}";
    }
    public class EnrollmentViewDTO
    {
        public string serialNo { get; set; }
        public int deviceTypeId { get; set; }
        public string cardReaderDescription { get; set; }
        public string enrollNo { get; set; }
        public string enrollName { get; set; }
        public string cardId { get; set; }
        public int? privilege { get; set; }

        public byte? verifyMode { get; set; }
        
        public string verifyModeDescription { get; set; }

        public string privilegeName { get; set; }
        
        public string password { get; set; }
        public string employeeId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        /// <summary>
        /// A flag separate from enrollData, so it can be true while the array itself is null.
        /// </summary>
        public bool hasEnrollData { get; set; }
        public EnrollDataViewDTO[] enrollData { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
        public int? departmentId { get; set; }
        public int? groupId { get; set; }

        /// <summary>
        /// Joins enrollNo and the reader description around a colon. For example, enrollNo 15 and
        /// description Gate gives "15 : Gate".
        /// </summary>
        public string descWithEnroll 
        {
            get
            {
                return $"{enrollNo} : {cardReaderDescription}";
            }
        }

        /// <summary>
        /// Shallow copy: the enrollData array is shared with the original, while strings and value
        /// fields are copied over.
        /// </summary>
        public EnrollmentViewDTO Clone()
        {
            return this.MemberwiseClone() as EnrollmentViewDTO;
        }
    }
}
