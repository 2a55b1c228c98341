/*
 * Builds a new default SettingsData on each call, with developer mode switched off.
 */
using MobileTAv4.Models;

namespace MobileTAv4.Helpers
{
    public class Setting
    {
        public static SettingsData GetDefaultSettings()
        {
            return new SettingsData()
            {
                DevModeOn = false
            };            
        }
    }
}
