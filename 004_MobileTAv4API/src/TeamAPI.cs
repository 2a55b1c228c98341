using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Globalization;

/*
 * mobileProfile/teamMembers (Read)
 * Retrieve team members under single login user.
 * employeeId=3&startDate=2019-01-01
 * 
 * If employeeId is not specified, the server will query team profile information for current user. 
 * If startDate is not specified, the server filter will be based on the current date. 
 */

/*
 * mobileProfile/teamProfile (Read)
 * Retrieve team profile for logged in user if there are any member
 * under the profile.
 * 
 * if employeeId is provided check team profile and
 * member for the provided employee.Id otherwise
 * profile and member for the current user will be 
 * retrieved instead.
 */

namespace MobileTAv4.API
{
    /// <summary>
    /// The property is named TeamMember in Pascal case; Json.NET matches names case-insensitively
    /// on read, so "teamMember" binds too.
    /// </summary>
    public class ResponseTeamMember : ResponseBody
    {
        public List<TeamMemberData> TeamMember { get; set; }
    }

    public class TeamMemberData : ResponseBody
    {
        public string employeeId { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public string firstNameTh { get; set; }

        public string lastNameTh { get; set; }

        public string organizationName { get; set; }

        public string position { get; set; }

        public string startDate { get; set; }

        public string email { get; set; }

        public string picture { get; set; }

        public string status { get; set; }

        /// <summary>
        /// Joins the two names with one space; if either is null it is treated as empty, so the
        /// result is never null.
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

        /// <summary>
        /// Parses startDate the same way as ProfileData: MinValue when it is missing or fails to
        /// parse.
        /// </summary>
        public DateTime StartWorkDate
        {
            get
            {
                var dateStr = DateTime.MinValue;
                DateTime.TryParse(startDate,
                    new CultureInfo("en-US"),
                    DateTimeStyles.None, out dateStr);

                return dateStr;
            }
        }
    }

    public class TeamProfileData : ResponseBody
    {
        /// <summary>
        /// A string, so the server's "1"/"0"-style value is kept as it was sent.
        /// </summary>
        public string hasMember { get; set; }

        public int memberCount { get; set; }
    }
}
