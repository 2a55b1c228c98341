/*
 * Checks App's static language and ERP role members against state that each test sets by hand. The
 * constructor resets that state before every test: it starts the app once through AndroidHost,
 * clears the stored Forms properties and nulls App's user profile, ERP user and settings. Each
 * test then sets only the values it needs and reads the result from App.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using MobileTAv4;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MobileTAv4.Tests.Core
{
    /// <summary>
    /// App's language precedence and its ERP role rules. App's state is static, so these run one
    /// at a time.
    /// </summary>
    [Collection("App static state")]
    public class AppStateTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every one of them.
        /// Clearing Properties removes any stored "AppLang" left by another test.
        /// </summary>
        public AppStateTests()
        {
            AndroidHost.Start();
            Application.Current.Properties.Clear();
            App.UserProfile = null;
            App.ERPUser = null;
            App.SettingData = null;
        }

        [Fact]
        public void GetLang_prefers_the_profile_language_then_the_stored_one_then_thai()
        {
            // The profile's "en-US" wins over the stored "th-TH".
            Application.Current.Properties["AppLang"] = "th-TH";
            App.UserProfile = new ProfileViewDTO { preferLanguage = "en-US" };
            Assert.Equal("en-US", App.GetLang());

            // An empty profile language does not count, so the stored "en-US" is used.
            Application.Current.Properties["AppLang"] = "en-US";
            App.UserProfile = new ProfileViewDTO { preferLanguage = "" };
            Assert.Equal("en-US", App.GetLang());

            // With no profile and no stored value the result is "th-TH", and an empty stored value
            // gives the same.
            App.UserProfile = null;
            Application.Current.Properties.Remove("AppLang");
            Assert.Equal("th-TH", App.GetLang());
            Application.Current.Properties["AppLang"] = "";
            Assert.Equal("th-TH", App.GetLang());
        }

        [Fact]
        public void SetLang_stores_the_language_and_takes_thai_for_an_empty_one()
        {
            // SetLang does more than store the value: the current thread's UI culture changes with
            // it.
            App.SetLang("en-US");
            Assert.Equal("en-US", Application.Current.Properties["AppLang"]);
            Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);

            // A null language is stored as "th-TH", not as null, so a later GetLang also reads
            // "th-TH".
            App.SetLang(null);
            Assert.Equal("th-TH", Application.Current.Properties["AppLang"]);
            Assert.Equal("th-TH", App.GetLang());
        }

        [Fact]
        public void ERP_roles_come_from_the_user_role_list_when_custom_roles_are_off()
        {
            // UseCustomRole is off, so IsERPAdmin = true in the config has no effect: the role
            // list below holds no admin id and IsERPAdmin stays false.
            App.SettingData = new SettingsData { ERPRoleConfig = new ERPRoleConfigData { UseCustomRole = false, IsERPAdmin = true } };
            App.ERPUser = new ErpUser { AllRole = new List<long> { 20, 8 } }; // the ERP's ids: counting officer, asset officer

            Assert.True(App.IsERPCountingOfficer);
            Assert.True(App.IsERPAssetOfficer);
            Assert.False(App.IsERPAdmin);
            Assert.False(App.IsERPGeneralDirector);
        }

        [Fact]
        public void ERP_roles_are_all_off_without_an_ERP_user()
        {
            // ERPUser was nulled by the constructor, so each role check gives false even though
            // settings exist.
            App.SettingData = new SettingsData();

            Assert.False(App.IsERPAdmin);
            Assert.False(App.IsERPUnitAdmin);
            Assert.False(App.IsERPDivisionDirector);
        }

        [Fact]
        public void Custom_role_setting_decides_alone_even_against_the_user_role_list()
        {
            // The user's role list holds the admin id, yet the custom config says false, and the
            // config wins.
            App.ERPUser = new ErpUser { AllRole = new List<long> { (long)Role.ERPAdmin } };
            App.SettingData = new SettingsData
            {
                ERPRoleConfig = new ERPRoleConfigData { UseCustomRole = true, IsERPAdmin = false, IsERPOrganizationDirector = true }
            };

            Assert.False(App.IsERPAdmin);
            Assert.True(App.IsERPOrganizationDirector);
        }
    }
}
