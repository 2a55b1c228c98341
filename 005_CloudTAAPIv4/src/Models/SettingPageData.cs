/*
 * Setting page data: the language choices and a push notification flag.
 */
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class SettingPageData
    {
        public List<string> DefaultLanguageSelection { get; set; }
        public bool PushNotification { get; set; }
    }
}
