/*
 * User account shapes for viewing, registering, editing, changing and resetting passwords, and
 * role membership, with a copy helper on the view.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class UserViewDTO
    {
        public string id;
        public string userName { get; set; }
        public string email { get; set; }
        public DateTimeOffset? lockoutEnd { get; set; }
        public bool isLockout { get; set; }
        public string preferLanguage { get; set; }
        public string remark { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }

        /// <summary>
        /// MemberwiseClone makes a shallow copy; every member here is a string or a value type, and
        /// strings are immutable, so changing the copy's members leaves the original unchanged.
        /// </summary>
        public UserViewDTO Clone()
        {
            // The as cast cannot yield null here, because MemberwiseClone returns an object of
            // this instance's own runtime type, which is or derives from UserViewDTO.
            return this.MemberwiseClone() as UserViewDTO;
        }
    }

    public class ChangePasswordDTO
    {
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
        /// <summary>
        /// confirmPassword sits beside newPassword, but nothing in this class compares them.
        /// </summary>
        public string confirmPassword { get; set; }
    }

    public class ForgotPasswordDTO
    {
        public string userName { get; set; }
        public string email { get; set; }
        public string companyCode { get; set; }
    }

    public class UserRolesDTO
    {
        public string userName { get; set; }
        public string roleName { get; set; }
        public bool isInRole { get; set; } = false;
    }

    public class UserViewNoDetailDTO
    {
        public string id;
        public string userName { get; set; }
        public string email { get; set; }
    }

    public class UserRegisterDTO
    {
        public string userName { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string confirmPassword { get; set; }
        /// <summary>
        /// lockoutEnd is a string in the register and edit shapes but a DateTimeOffset? in
        /// UserViewDTO.
        /// </summary>
        public string lockoutEnd { get; set; }
        public string remark { get; set; }
        public string preferLanguage { get; set; }
    }

    public class UserEditDTO
    {
        public string id;
        public string email { get; set; }
        public string lockoutEnd { get; set; }
        public string preferLanguage { get; set; }
        public string remark { get; set; }
    }
    
    public class SetPasswordDTO
    {
        public string id { get; set; }
        public string password { get; set; }
        public string confirmPassword { get; set; }
    }
}
