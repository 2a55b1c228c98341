/*
 * Backs a change-password form with three bound password fields, a show-password flag and a save
 * command. The command checks the input locally before calling the API. On success it shows a
 * message and pops the page from the navigation passed in at construction. On failure it shows the
 * API's message and stays on the page.
 */
using CloudTAAPIv4;
using MobileTAv4.Resources;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class ChangePasswordPageViewModel : BaseViewModel
    {
        INavigation _navigation;

        public ChangePasswordPageViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        private string _oldPassword;
        public string OldPassword
        {
            get { return _oldPassword; }
            set { SetProperty(ref _oldPassword, value); }
        }

        private string _newPassword;
        public string NewPassword
        {
            get { return _newPassword; }
            set { SetProperty(ref _newPassword, value); }
        }

        private string _confirmPassword;
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { SetProperty(ref _confirmPassword, value); }
        }

        private bool _showPassword;
        public bool ShowPassword
        {
            get { return _showPassword; }
            set { SetProperty(ref _showPassword, value); }
        }

        /// <summary>
        /// The expression-bodied property builds a new Command on each read, so each binding gets
        /// its own instance.
        /// </summary>
        public ICommand SaveCommand => new Command(async () =>
        {
            // Stops a second tap from sending another request while one is in flight.
            if (IsLoading)
                return;

            if (string.IsNullOrEmpty(OldPassword) || string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(ConfirmPassword))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.InputRequired, AppResource.Close);
                return;
            }
            // Uses ordinary string equality, so case and spaces count; for example "abc" and "abc
            // " do not match.
            if (NewPassword != ConfirmPassword)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.ConfirmPasswordNotMatch, AppResource.Close);
                return;
            }

            IsLoading = true;
            // All three values go to the server, which can still reject the change; its message is
            // then shown in the else branch.
            var r = await APIv4.ChangePasswordAsync(OldPassword, NewPassword, ConfirmPassword);
            IsLoading = false;
            if (r.IsSuccess)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.Success, AppResource.Close);
                // The page is popped only after the user closes the success alert, because that
                // alert is awaited first.
                await _navigation.PopAsync();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, r.ResultMessage, AppResource.Close);
            }
        });
    }
}
