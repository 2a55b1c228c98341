/*
 * Holds a developer mode switch and a set of boolean role flags.
 */
namespace MobileTAv4.Models
{
    public class SettingsData
    {
        public bool DevModeOn { get; set; }
        public ERPRoleConfigData ERPRoleConfig { get; set; }
    }

    /// <summary>
    /// Every flag is false until assigned.
    /// </summary>
    public class ERPRoleConfigData
    {
        public bool UseCustomRole { get; set; }
        public bool IsERPAdmin { get; set; }
        public bool IsERPUnitAdmin { get; set; }
        public bool IsERPAssetOfficer { get; set; }

        public bool IsERPDivisionDirector { get; set; }
        public bool IsERPOrganizationDirector { get; set; }
        public bool IsERPGeneralDirector { get; set; }
        public bool IsERPCountingOfficer { get; set; }
    }
}
