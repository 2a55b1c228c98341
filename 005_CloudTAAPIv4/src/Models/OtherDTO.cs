using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    #region Announcement

    /// <summary>
    /// Class AnnouncementViewDTO.
    /// </summary>
    /// <seealso cref="CloudTAAPIv4.Models.AnnouncementEditDTO" />
    public class AnnouncementViewDTO : AnnouncementEditDTO
    {
        /// <summary>
        /// Gets or sets the created user.
        /// </summary>
        /// <value>The created user.</value>
        public string createdUser { get; set; }
        /// <summary>
        /// Gets or sets the created time.
        /// </summary>
        /// <value>The created time.</value>
        public System.DateTimeOffset createdTime { get; set; }
        /// <summary>
        /// Gets or sets the updated user.
        /// </summary>
        /// <value>The updated user.</value>
        public string updatedUser { get; set; }
        /// <summary>
        /// Gets or sets the updated time.
        /// </summary>
        /// <value>The updated time.</value>
        public System.DateTimeOffset updatedTime { get; set; }
    }

    /// <summary>
    /// Class AnnouncementAddDTO.
    /// </summary>
    public class AnnouncementAddDTO
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string title { get; set; }

        /// <summary>
        /// Gets or sets the detail.
        /// </summary>
        /// <value>The detail.</value>
        public string detail { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public System.DateTime startDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public System.DateTime endDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        public bool isActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is priority.
        /// </summary>
        /// <value><c>true</c> if this instance is priority; otherwise, <c>false</c>.</value>
        public bool isPriority { get; set; }
    }
    /// <summary>
    /// Class AnnouncementEditDTO.
    /// </summary>
    /// <seealso cref="CloudTAAPIv4.Models.AnnouncementAddDTO" />
    public class AnnouncementEditDTO : AnnouncementAddDTO
    {
        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int id { get; set; }
    }

    /// <summary>
    /// Class AnnouncementSearchDTO.
    /// </summary>
    public class AnnouncementSearchDTO
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string title { get; set; }

        /// <summary>
        /// Gets or sets the detail.
        /// </summary>
        /// <value>The detail.</value>
        public string detail { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public System.DateTime? startDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>The end date.</value>
        public System.DateTime? endDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AnnouncementSearchDTO"/> is partial.
        /// </summary>
        /// <value><c>true</c> if partial; otherwise, <c>false</c>.</value>
        public bool? partial { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        public bool? isActive { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is priority.
        /// </summary>
        /// <value><c>true</c> if this instance is priority; otherwise, <c>false</c>.</value>
        public bool? isPriority { get; set; }
    }

    /// <summary>
    /// Class EmployeeAnnouncementsViewDTO.
    /// </summary>
    /// <seealso cref="CloudTAAPIv4.Models.AnnouncementViewDTO" />
    public class EmployeeAnnouncementsViewDTO : AnnouncementViewDTO
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="EmployeeAnnouncementsViewDTO"/> is read.
        /// </summary>
        /// <value><c>true</c> if read; otherwise, <c>false</c>.</value>
        public bool read { get; set; }

        /// <summary>
        /// Gets the base view.
        /// </summary>
        /// <value>The base view.</value>
        public AnnouncementViewDTO baseView => new AnnouncementViewDTO()
        {
            id = id,
            title = title,
            detail = detail,
            startDate = startDate,
            endDate = endDate,
            isActive = isActive,
            isPriority = isPriority,
            createdUser = createdUser,
            createdTime = createdTime,
            updatedUser = updatedUser,
            updatedTime = updatedTime
        };
    }

    /// <summary>
    /// Class EmployeeAnnouncementsAddDTO.
    /// </summary>
    public class EmployeeAnnouncementsAddDTO
    {
        /// <summary>
        /// Gets or sets the employee identifier.
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Gets or sets the announcement identifier.
        /// </summary>
        /// <value>The announcement identifier.</value>
        public int announcementId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="EmployeeAnnouncementsAddDTO"/> is read.
        /// </summary>
        /// <value><c>true</c> if read; otherwise, <c>false</c>.</value>
        public bool read { get; set; }
    }
    #endregion

    #region ApproveRequestViewModels

    /// <summary>
    /// Payload for an approval screen: the requesting employee's details, the employees involved,
    /// and the choice lists for leave types and projects.
    /// </summary>
    public class ApproveRequestViewModels
    {
        public string                    employeeId          { get; set; }
        public string                    employeeName        { get; set; }
        public string                    employeeLocalName   { get; set; }
        public string                    employeePosition    { get; set; }

        /// <summary>
        /// Each entry brings its own organization memberships, so one employee can appear under
        /// several organizations.
        /// </summary>
        public List<ApproveEmployee>     approveEmployees    { get; set; }

        public List<LeaveTypeForDropDownList>   leaveTypes       { get; set; }
        public List<ProjectForDropDownList>      projects    { get; set; }
    }

    /// <summary>
    /// Employee summary used inside ApproveRequestViewModels, carrying every organization the
    /// employee belongs to.
    /// </summary>
    public class ApproveEmployee
    {
        public string                             employeeId          { get; set; }
        public string                             employeeName        { get; set; }
        public string                             employeeLocalName   { get; set; }
        public string                             employeePosition    { get; set; }

        public List<EmployeeOrgViewDTO>           employeeOrganizations { get; set; }
    }

    /// <summary>
    /// Minimal leave-type shape for a picker; localName is kept alongside name so the UI can switch
    /// by language.
    /// </summary>
    public class LeaveTypeForDropDownList
    {
        public int id { get; set; }
        public string name { get; set; }
        public string localName { get; set; }
    }

    /// <summary>
    /// Minimal project shape for a picker; fullName is computed on the client and is not a stored
    /// field.
    /// </summary>
    public class ProjectForDropDownList
    {
        public int id { get; set; }
        public string projectCode { get; set; }     
        public string projectName { get; set; }
        /// <summary>
        /// Combines code and name with one space, e.g. "P01" and "Build" give "P01 Build"; a null
        /// part is treated as empty, so a null code leaves a leading space.
        /// </summary>
        public string fullName { get { return  this.projectCode +  " " + this.projectName; } }
    }

    /// <summary>
    /// One organization membership of an employee: flags for leader role and default organization,
    /// plus a display order for sorting.
    /// </summary>
    public class EmployeeOrgViewDTO
    {
        /// <summary>
        /// This is the only property here with a capital first letter; Newtonsoft matches property
        /// names case-insensitively on read, but it is written as "EmployeeId".
        /// </summary>
        public string   EmployeeId { get; set; }
        public int      organizationId { get; set; }
        public string   organizationName { get; set; }
        public bool     isLeader { get; set; }
        public int      displayOrder { get; set; }
        public bool     isDefaultOrganization { get; set; }
    }
    #endregion
}
