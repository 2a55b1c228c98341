/*
 * Names of a user nested inside other records, such as requestBy and proceedStatusBy in
 * OvertimeData, with joined English and Thai full names.
 */
namespace MobileTAv4.API
{
    public class UserData
    {
        public string userName { get; set; }

        public string employeeId { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public string firstNameTh { get; set; }

        public string lastNameTh { get; set; }

        /// <summary>
        /// A null part joins as empty text, so a missing last name gives "First ".
        /// </summary>
        public string FullName
        {
            get
            {
                return firstName + " " + lastName;
            }
        }

        public string FullNameTH
        {
            get
            {
                return firstNameTh + " " + lastNameTh;
            }
        }
    }
}
