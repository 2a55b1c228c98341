/*
 * Backs the login form with bindable credential fields, a password-visibility toggle, captcha
 * flags and a loading flag, each stored through SetProperty. LoginCommand2 runs LoginAsync2, which
 * stops on an unvalidated captcha, sets IsLoading and calls APIv4.LogInAsync with the credentials
 * and device details. On success it stores the token and credentials locally, saves the device
 * data, runs the ERP login and raises LoginSuccess. On failure it shows the server message.
 * IsLoading is the state shared with the view, and it also blocks TimezoneCommand while a login
 * runs.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class LoginPageViewModel : BaseViewModel
    {
        private string _username;
        private string _password;
        private string _companyCode;
        private string _showPasswordIcon = "fas-eye";
        private bool _showPassword;
        private bool _showCompamyCode = true;
        private string AppId;
        private string _appVersion;
        private bool _registerVisible;
        private bool _useCaptCha;
        private bool _isValidCaptCha;
        private bool _isLoading;

        public string Username
        {
            get
            {
                return _username;
            }

            set
            {
                SetProperty(ref _username, value);
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                SetProperty(ref _password, value);
            }
        }
        public string CompanyCode
        {
            get
            {
                return _companyCode;
            }

            set
            {
                SetProperty(ref _companyCode, value);
            }
        }
        public bool ShowPassword
        {
            get
            {
                return _showPassword;
            }

            set
            {
                // The icon is switched before the flag is stored, e.g. true gives "fas-eye-slash"
                // and false gives "fas-eye", so the icon always matches the visibility state.
                ShowPasswordIcon = value ? "fas-eye-slash" : "fas-eye";
                SetProperty(ref _showPassword, value);
            }
        }
        public string ShowPasswordIcon
        {
            get
            {
                return _showPasswordIcon;
            }

            set
            {
                SetProperty(ref _showPasswordIcon, value);
            }
        }
        public bool ShowCompanyCode
        {
            get
            {
                return _showCompamyCode;
            }

            set
            {
                SetProperty(ref _showCompamyCode, value);
            }
        }

        public string AppVersion
        {
            get
            {
                return _appVersion;
            }

            set
            {
                SetProperty(ref _appVersion, value);
            }
        }
        public bool RegisterVisible
        {
            get
            {
                return _registerVisible;
            }

            set
            {
                SetProperty(ref _registerVisible, value);
            }
        }
        public bool UseCaptCha
        {
            get
            {
                return _useCaptCha;
            }

            set
            {
                SetProperty(ref _useCaptCha, value);
            }
        }
        public bool IsValidCaptCha
        {
            get
            {
                return _isValidCaptCha;
            }

            set
            {
                SetProperty(ref _isValidCaptCha, value);
            }
        }
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        public event EventHandler<Page> Navigated;
        public event EventHandler<string> Warning;
        public event EventHandler LoginSuccess;
        /// <summary>
        /// Both parameters are optional and default to null, so the page can build a blank form.
        /// </summary>
        public LoginPageViewModel(string username = null,string companyCode = null)
        {
            // A null or empty username becomes an empty string, so the bound entry never starts as
            // null.
            Username = !string.IsNullOrEmpty(username) ? username : string.Empty;
            Password = string.Empty;
            // A fixed company code is sent with each login, and the next line hides its entry, so
            // the user cannot change it.
            CompanyCode = "MINOZO";
            ShowCompanyCode = false;
            AppId = "1";
            AppVersion = App.AppInfo.AppVersion;
            ShowPassword = false;
            // The register option shows only when settings exist and developer mode is on, so null
            // SettingData gives false.
            RegisterVisible = App.SettingData != null && App.SettingData.DevModeOn;
            // Captcha checking is on from the start, so LoginAsync2 refuses to proceed until
            // IsValidCaptCha is set to true.
            UseCaptCha = true;
        }

        public ICommand LoginCommand2
        {
            get
            {
                // Each read of the property builds a new Command, and the lambda starts
                // LoginAsync2 without awaiting it, so Execute returns before the login finishes.
                return new Command(() =>
                {
                    LoginAsync2();
                });
            }
        }
        public ICommand ShowPasswordToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    ShowPassword = !ShowPassword;
                });
            }
        }
        public ICommand TimezoneCommand
        {
            get
            {
                return new Command(() =>
                 {
                     // Does nothing while a login is in progress; otherwise the time-zone id goes
                     // out through Warning, which the page shows as an alert.
                     if (!IsLoading)
                     {
                       
                        string tzid = Utility.GetCurrentTimeZone();
                        Warning?.Invoke(this, tzid);
                       
                    }


                });
            }
        }
        /// <summary>
        /// Runs the login and reports its result through IsLoading, alerts and LoginSuccess, since
        /// an async void method returns nothing to its caller.
        /// </summary>
        private async void LoginAsync2()
        {
            // Returns before IsLoading is set, so a rejected captcha shows only the alert and
            // never the loading overlay.
            if (UseCaptCha == true && IsValidCaptCha == false)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, "Invalid captcha.", "Close");
                return;
            }

            // Set before the request so the view's overlay and IsPageLoading report busy while it
            // runs.
            IsLoading = true;

            // The last argument joins version and build with an underscore, e.g. version 4.0 and
            // build 12 give "4.0_12".
            var result = await APIv4.LogInAsync(new AuthenData()
            {
                UserName = Username,
                Password = Password,
                _CompanyCode = CompanyCode,
                AppId = 1
            },
                App.DeviceInfo.DeviceId,
                App.DeviceInfo.Platform,
                App.DeviceInfo.OSVersion,
                App.DeviceInfo.Model,
                App.DeviceInfo.NotificationToken,
                false,
               $"{App.AppInfo.AppVersion}_{App.AppInfo.BuildNo}"
            );



            if (result.IsSuccess)//success
            {
                // The cached record keeps the entered credentials together with the returned
                // access token and the local time it was stored.
                var cache = new CacheAuthenData()
                {
                    UserName = this.Username,
                    Password = this.Password,
                    _CompanyCode = this.CompanyCode,
                    AppId = 1,
                    Token = result.ResultData.accessToken,
                    CacheTime = DateTimeOffset.Now

                };

                // The auth cache and the device data are saved in order, and the ERP login starts
                // only after both saves complete.
                await App.SavePropertierDataAsync(AppLocalDataType.CacheAuthenData, cache);
                await App.SavePropertierDataAsync(AppLocalDataType.DeviceData, App.DeviceInfo);

                await ErpApiServices.LoginAsync();
                // Loading is cleared before LoginSuccess is raised, so the form is idle when the
                // page pops itself.
                IsLoading = false;
                LoginSuccess?.Invoke(this, EventArgs.Empty);

            }
            else//fail
            {
                // Shows the API's failure message and then clears loading, so the user can correct
                // the input and retry.
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.OK);
                IsLoading = false;
                return;
            }


        }

        public ICommand CheckCaptChaCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Diagnostic alert showing the current captcha state; the alert task is not
                    // awaited.
                    Application.Current.MainPage.DisplayAlert("CaptCha Validation", $"Is Valid : {IsValidCaptCha}", "OK");
                });
            }
        }
        public ICommand LastCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Diagnostic alert that only confirms the command fired.
                    Application.Current.MainPage.DisplayAlert("Last Command Tapped" , $"...", "OK");
                });
            }
        }
    }

}
