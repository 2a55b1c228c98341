/*
 * Holds the current user's profile as read from the mobileProfile endpoint through Json.NET:
 * names, company, flags that switch mobile features on or off, request intervals and face-check
 * settings. Most properties map by their own names. isSelfServiced is filled through a private
 * object-typed property, so both string and boolean JSON values work. fullName picks the Thai or
 * English name from language, StartWorkDate parses startDate, and Clone gives a shallow copy.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Globalization;

/*
 * mobileProfile
 * Read(GET) profile information for current user.
 *
 */

/*
 * mobileProfile
 * Edit or Remove(POST, PUT, DELETE) profile information for single login user.
 * {
 * "mobileProfile": {
		"profilePicture": "<base64 encoded>"
   }
}
 */

namespace MobileTAv4.API
{
    /*
     * ""adminRight"": ""0"",
        ""empPositionLineID"": ""Front Line Support"",
        ""isSelfServiced"": ""1"",
        ""operationNotAllowRequest"": ""0"",
        ""language"": ""EN"",
        ""memberCount"": ""0"",
        ""position"": ""Programmer"",
        ""startDate"": ""2018-11-12"",
        ""yearOfExperiences"": ""8""
     */

    public class ProfileData : ResponseBody
    {
        public string companyName { get; set; }

        public string companyCode { get; set; }

        public string employeeId { get; set; }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public string firstNameTh { get; set; }

        public string lastNameTh { get; set; }

        public string position { get; set; }

        public string startDate { get; set; }

        public string organizeName { get; set; }

        public string email { get; set; }

        public string picture { get; set; }

        /// <summary>
        /// The server sample sends "1" and "0" as strings; they are read through
        /// isSelfServicedValue, which also accepts true/false.
        /// </summary>
        [JsonIgnore]
        public bool isSelfServiced { get; set; }

        /// <summary>
        /// Json.NET reads and writes this private property because of its JsonProperty attribute;
        /// the getter returns the bool, so serialized output carries true or false rather than "1".
        /// </summary>
        [JsonProperty("isSelfServiced")]
        private object isSelfServicedValue
        {
            get { return isSelfServiced; }
            // Traced: true gives true; "1", "true" or "TRUE" give true; a JSON integer 1 arrives
            // as a long whose ToString is "1", so it also gives true; "0", null or any other text
            // gives false.
            set { isSelfServiced = value is bool ? (bool)value : value != null && (value.ToString() == "1" || value.ToString().Equals("true", StringComparison.OrdinalIgnoreCase)); }
        }

        public string operationNotAllowRequest { get; set; }

        public string empPositionLineID { get; set; }

        public bool isDisableLeaveMobileTA { get; set; }

        public bool isDisableForgetCardMobileTA { get; set; }

        public bool isDisableOnsiteMobileTA { get; set; }

        public bool isDisableOTMobileTA { get; set; }

        public string userName { get; set; }

        public List<string> roles { get; set; }

        public int memberCount { get; set; }

        public string language { get; set; }

        public bool gpsPicture { get; set; }

        public bool iBeaconPicture { get; set; }

        public bool changePicture { get; set; }

        public bool detectFace { get; set; }

        public bool onlyFavoriteGPS { get; set; }

        public int overtimeInterval { get; set; }

        public int onsiteInterval { get; set; }

        public int leaveInterval { get; set; }

        public bool useProject { get; set; }

        public bool useClockingProject { get; set; }

        public bool useiBeacon { get; set; }

        public bool useWifi { get; set; }

        public bool qrCodeClockIn { get; set; }

        public string apiServer { get; set; }

        public bool disableGPSClockIn { get; set; }

        public bool disableShiftOnMobile { get; set; }

        public string dayOffColor { get; set; }

        public bool favoriteGPS { get; set; }

        public bool useFaceGroup { get; set; }

        public bool canAttachOnsite { get; set; }

        public bool canAttachOvertime { get; set; }

        public string personGroupId { get; set; }

        public string personId { get; set; }

        public string profileFaceId { get; set; }

        public string faceVerifyMode { get; set; }

        public string gisEngine { get; set; }

        /// <summary>
        /// A null language gives the Thai name. "en-us" and "EN" from the sample give the English
        /// name; "th-th" and any other value give the Thai name.
        /// </summary>
        public string fullName
        {
            get
            {
                // The empty-string fallback keeps ToLower from throwing on a null language. Each
                // branch joins with one space, so a missing first or last name leaves a leading or
                // trailing space.
                switch ((language ?? string.Empty).ToLower())
                {
                    case "th-th":
                        return firstNameTh + " " + lastNameTh;
                    case "en-us":
                    case "en":
                        return firstName + " " + lastName;
                    default:
                        return firstNameTh + " " + lastNameTh;
                }
            }
        }

        public string accept_eula { get; set; }

        public string homepage { get; set; }

        public int faceVerifyThreshold { get; set; }

        //liveness detection parameter 
        public double livenessThreshold { get; set; } = 0.65;

        /// <summary>
        /// These initial values (0.65, 0.5, 0.8 and 0.1) stay in place when the server omits the
        /// keys, because Json.NET only assigns properties found in the payload.
        /// </summary>
        public double minFaceWidthRatio { get; set; } = 0.5;


        public double maxFaceWidthRatio { get; set; } = 0.8;


        public double faceCenterOffsetRatio { get; set; } = 0.1;

        public bool enableLiveness { get; set; }

        public DateTime StartWorkDate
        {
            get
            {
                // TryParse writes DateTime.MinValue on failure, so a null or unreadable startDate
                // gives MinValue; "2018-11-12" from the sample gives 12 November 2018.
                var dateStr = DateTime.MinValue;
                DateTime.TryParse(startDate,
                    new CultureInfo("en-US"),
                    DateTimeStyles.None, out dateStr);

                return dateStr;
            }
        }

        public ProfileData Clone()
        {
            // MemberwiseClone is shallow: the roles list is shared with the copy, so changing it
            // through one changes it for the other.
            return (this.MemberwiseClone() as ProfileData);
        }
    }
}
