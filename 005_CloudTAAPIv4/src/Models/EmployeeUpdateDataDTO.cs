using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Updates an employee together with its user account. The picture is sent only when it
    /// changed; organisations and roles replace the stored ones when their update flags are set.
    /// </summary>
    public class EmployeeUpdateDataDTO
    {
        public string EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LocalFirstName { get; set; }
        public string LocalLastName { get; set; }
        public byte Gender { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string Email { get; set; }
        public string TelephoneNo { get; set; }
        public string MobileNo { get; set; }
        public string StartWorkingDate { get; set; }
        public string EndWorkingDate { get; set; }
        public bool IsActive { get; set; }
        public string LockoutEnd { get; set; }
        public string Position { get; set; }
        public PictureUpdateDTO Picture { get; set; }
        public List<EmployeeOrganizationUpdateDTO> Organizations { get; set; }
        public List<string> Roles { get; set; }
        public bool updateOrganizations { get; set; }
        public bool updateRoles { get; set; }
        public string PreferLanguage { get; set; }
        public string Remark { get; set; }
    }
}
