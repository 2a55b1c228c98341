/*
 * A settings page sends employee setting changes to the server and holds a hidden developer-mode
 * switch. Setting updates raise the page's loading flag around the API call and show the server's
 * message if the update fails. Quick consecutive taps on a debug location element are counted, and
 * enough of them flip the saved dev-mode setting. Other pages can read or set the loading flag
 * through the page-manager methods.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using System;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class SettingsPage : ContentPage, IPageManager
    {
        private void PushNoti_Toggled(object sender, ToggledEventArgs e)
        {
            // The toggle's bool goes in its string form, "True" or "False", under the push
            // notification key.
            UpdateEmployeeSettingAsync("Push Notification", e.Value.ToString());
        }

        private async void UpdateEmployeeSettingAsync(string key, string value)
        {
            IsLoading = true;
            var result = await APIv4.UpdateEmployeeSettingByKeyAsync(new EmployeeSettingUpdateByKeyDTO()
            {
                employeeId = App.UserProfile.employeeId,
                key = key,
                value = value,
                useDefault = false
            });
            // Loading is cleared before any failure alert, so the page is not left busy while the
            // dialog waits.
            IsLoading = false;
            if (!result.IsSuccess)
                await DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.Close);
        }

        #region Debug Mode
        private void DebugLocation_Tapped(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            if (!_DebugTapTimeStamp.HasValue)
            {
                _DebugTapCount = 1;
                _DebugTapTimeStamp = now;
                return;
            }

            // Each gap is measured from the previous tap, so a series lasts as long as every tap
            // closely follows the one before it.
            var timeDiff = now - _DebugTapTimeStamp.Value;
            _DebugTapTimeStamp = now;

            if (timeDiff <= _debugTapInterval)
            {
                _DebugTapCount++;

                // The count is not reset after a switch, so with N taps required, tap N flips dev
                // mode and tap 2N flips it back.
                if (_DebugTapCount % _RequireDebugTapCount == 0)
                {
                    ChangeTestMode();
                    return;
                }
            }
            else
            {
                // A slow tap starts a new series and counts as its first tap.
                _DebugTapCount = 1;
            }
        }

        private async void ChangeTestMode()
        {
            IsLoading = true;
            App.SettingData.DevModeOn = !(App.SettingData.DevModeOn);
            OnDebugMode = App.SettingData.DevModeOn;
            // The flipped flag is saved before the alert, and the root page hears of it only after
            // the alert is dismissed.
            await App.SavePropertierDataAsync(AppLocalDataType.SettingData, App.SettingData);
            var flag = App.SettingData.DevModeOn ? "enabled" : "disabled";
            await DisplayAlert("Dev Mode " + flag, "", "OK");
            App.RootPage?.AppSettingUpdated();
            IsLoading = false;
        }

        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void CleanupPage()
        {
            GC.Collect();
        }

        public bool IsPageLoading()
        {
            return IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            IsLoading = flag;
        }
    }
}
