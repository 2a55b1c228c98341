/*
 * Models push notification payloads. FCMViewDTO reads a received message's key-value data into
 * typed fields, and the send models shape outgoing requests for Android and iOS. The Android form
 * puts title, body and the tag, source and user fields together in one data object. The iOS form
 * splits the visible alert into a notification object and keeps the remaining fields in a separate
 * data object. Both send models default priority to high and sound to default.
 */
using System.Collections.Generic;

namespace MobileTAv4.Models
{
    public class FCMViewDTO
    {
        /// <summary>
        /// Text fields stay null, number fields stay 0 and subTypeId stays null when the payload
        /// lacks their key.
        /// </summary>
        public string title { get; set; }
        public string body { get; set; }
        public string tag { get; set; }
        public int badge { get; set; }
        public int notificationBadge { get; set; }
        public int approvalBadge { get; set; }

        public int sourceType { get; set; }
        public int sourceId { get; set; }
        public int? subTypeId { get; set; }
        public string companyCode { get; set; }
        public string userName { get; set; }
        public int notificationType { get; set; }

        /// <summary>
        /// convert custom data from fmc payload message
        /// </summary>
        /// <param name="dictionary"></param>
        public FCMViewDTO(IDictionary<string, object> dictionary)
        {

            // A null or empty dictionary leaves every property at its default; keys not matched
            // below are ignored.
            if (dictionary != null && dictionary.Count > 0)
            {
                int number;
                foreach (KeyValuePair<string, object> entry in dictionary)
                {
                    // Both the plain key and the aps.alert form used in Apple payloads are
                    // accepted; if both are present, whichever the loop reaches last wins.
                    if (entry.Key == "title" || entry.Key == "aps.alert.title")
                    {
                        title = dictionary[entry.Key].ToString();
                    }
                    else if (entry.Key == "body" || entry.Key == "aps.alert.body")
                    {
                        body = dictionary[entry.Key].ToString();
                    }
                    else if (entry.Key == "tag")
                    {
                        tag = dictionary[entry.Key].ToString();
                    }
                    else if (entry.Key == "companyCode")
                    {
                        companyCode = dictionary[entry.Key].ToString();
                    }
                    else if (entry.Key == "userName")
                    {
                        userName = dictionary[entry.Key].ToString();
                    }
                    else if (entry.Key == "badge")
                    {
                        // Values arrive as objects, so each is turned to text and parsed; a null
                        // or non-numeric value becomes 0, e.g. "5" gives 5 and "x" gives 0.
                        badge = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : 0;
                    }
                    else if (entry.Key == "notificationBadge")
                    {
                        notificationBadge = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : 0;
                    }
                    else if (entry.Key == "approvalBadge")
                    {
                        approvalBadge = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : 0;
                    }
                    else if (entry.Key == "sourceType")
                    {
                        sourceType = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : 0;
                    }
                    else if (entry.Key == "sourceId")
                    {
                        sourceId = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : 0;
                    }
                    else if (entry.Key == "notificationType")
                    {
                        notificationType = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : 0;
                    }
                    else if (entry.Key == "subTypeId")
                    {
                        // Unlike the other numbers, a missing or unparsable subTypeId becomes
                        // null, so absent stays distinct from 0.
                        subTypeId = (dictionary[entry.Key] != null && int.TryParse(dictionary[entry.Key].ToString(), out number)) ? number : (int?)null;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Outgoing Android request: the single data object carries every field, and registration_ids
    /// lists the target registrations.
    /// </summary>
    public class AndroidFCMSendModel
    {
        public string[] registration_ids { get; set; }
        public string priority { get; set; } = "high";
        public AndroidFCMData data { get; set; }
    }

    public class AndroidFCMData
    {
        public string title { get; set; }
        public string body { get; set; }
        public int badge { get; set; }
        /// <summary>
        /// Icon and sound have defaults that apply unless the caller assigns other values.
        /// </summary>
        public string icon { get; set; } = "logo_ta";
        public string sound { get; set; } = "default";

        public string android_channel_id { get; set; }
        public string tag { get; set; }

        public int sourceType { get; set; }
        public int sourceId { get; set; }
        public int? subTypeId { get; set; }
        public string companyCode { get; set; }
        public string userName { get; set; }
        public int notificationType { get; set; }
    }

    /// <summary>
    /// Outgoing iOS request: the notification part holds the visible title, body, badge and sound,
    /// and the data part holds the rest.
    /// </summary>
    public class IOSFCMSendModel
    {
        public string[] registration_ids { get; set; }
        public string priority { get; set; } = "high";
        public IOSNotificationData notification { get; set; }
        public IOSFCMData data { get; set; }
    }

    public class IOSNotificationData
    {
        public string title { get; set; }
        public string body { get; set; }
        public int badge { get; set; }
        public string sound { get; set; } = "default";
    }

    /// <summary>
    /// Carries the same tag, badge, source, user and type fields as AndroidFCMData, without title,
    /// body, icon, sound or channel.
    /// </summary>
    public class IOSFCMData
    {
        public string tag { get; set; }
        public int badge { get; set; }
        public int sourceType { get; set; }
        public int sourceId { get; set; }
        public int? subTypeId { get; set; }
        public string companyCode { get; set; }
        public string userName { get; set; }
        public int notificationType { get; set; }
    }
}
