/*
 * Shows a user's roles as a list of switches and sends each change to the server. The constructor
 * binds the page to itself, sets the title and edit mode, then starts loading the roles without
 * awaiting. Loading fills UserRoles and records each role's loaded state in toggledDictionary.
 * Switch_Toggled compares a switch's role against that record and calls the update API only when
 * they differ. On success it records the new state; when editing is off or the update fails, it
 * sets the switch back.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserRolePage : ContentPage
    {
        private ObservableCollection<UserRolesDTO> _userRoles;
        public ObservableCollection<UserRolesDTO> UserRoles
        {
            get { return _userRoles; }
            set { _userRoles = value; OnPropertyChanged("UserRoles"); }
        }

        private string _pageTitle = AppResource.Role;
        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; OnPropertyChanged("PageTitle"); }
        }

        private bool _enableEdit = false;
        public bool EnableEdit
        {
            get { return _enableEdit; }
            set { _enableEdit = value; OnPropertyChanged("EnableEdit"); }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        /// <summary>
        /// Maps each role name to its last server-confirmed membership, so Switch_Toggled can tell
        /// a real user change from a toggle that only restores the known value.
        /// </summary>
        private Dictionary<string, bool> toggledDictionary = new Dictionary<string, bool>();


        public UserRolePage(string userName, bool enableEdit = true)
        {
            InitializeComponent();

            // Brings loading_layout to the front of absLayout so it draws over the other children.
            absLayout.RaiseChild(loading_layout);
            // The page is its own binding context, so the property setters' change notifications
            // reach the XAML bindings.
            BindingContext = this;

            this.PageTitle = enableEdit ? AppResource.AssignRole : AppResource.Role;
            this.EnableEdit = enableEdit;

            // This async void call is not awaited, so the constructor returns before any roles
            // arrive.
            LoadUserInRolesAsync(userName);
        }


        // Load user in roles
        private async void LoadUserInRolesAsync(string userName)
        {
            // Starts from an empty record on each load, so roles from an earlier load cannot
            // linger.
            toggledDictionary = new Dictionary<string, bool>();

            Device.BeginInvokeOnMainThread(() => {
                IsLoading = true;
            });
            var roleResult = await APIv4.GetUserRoles(userName, true);
            Device.BeginInvokeOnMainThread(() => {
                IsLoading = false;
            });
            if (roleResult.IsSuccess)
            {
                if (roleResult.ResultDatas != null && roleResult.ResultDatas.Count > 0)
                {
                    foreach (var userRole in roleResult.ResultDatas)
                    {
                        // A repeated role name keeps its last entry's value, e.g. "Admin" true
                        // then false records false.
                        if (!toggledDictionary.ContainsKey(userRole.roleName))
                        {
                            toggledDictionary.Add(userRole.roleName, userRole.isInRole);
                        }
                        else
                        {
                            toggledDictionary[userRole.roleName] = userRole.isInRole;
                        }
                    }
                }
                // Empty results still give an empty collection, not null, so the list binding
                // always has a collection.
                this.UserRoles = roleResult.ResultDatas != null && roleResult.ResultDatas.Count > 0 ? new ObservableCollection<UserRolesDTO>(roleResult.ResultDatas) : new ObservableCollection<UserRolesDTO>();
            }
            else
            {
                this.UserRoles = new ObservableCollection<UserRolesDTO>();
                await DisplayAlert(AppResource.DailogTitle, roleResult.ResultMessage, AppResource.Close);
            }
        }

        // Handle on changed event
        private async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            var _sender = sender as Switch;
            var _dto = _sender?.BindingContext as UserRolesDTO;

            // If isInRole already matches the recorded value, the handler does nothing, so a
            // toggle that restores that value makes no API call.
            if (_dto != null && toggledDictionary.ContainsKey(_dto.roleName) && toggledDictionary[_dto.roleName] != _dto.isInRole)
            {
                bool oldValue = toggledDictionary[_dto.roleName];
                if (!EnableEdit)
                {
                    _sender.IsToggled = oldValue;
                    return;
                }


                Device.BeginInvokeOnMainThread(() => {
                    IsLoading = true;
                });
                // e.Value is the switch's new position, so the request asks for exactly what the
                // user selected.
                SingleResultDTO<object> updateUserRoleResult = await APIv4.UpdateUserRoleAsync(_dto.userName, _dto.roleName, e.Value);
                Device.BeginInvokeOnMainThread(() => {
                    IsLoading = false;
                });
                if (!updateUserRoleResult.IsSuccess)
                {
                    // Setting the switch back to the recorded value leaves the record and the
                    // switch in agreement after a failed update.
                    _sender.IsToggled = oldValue;
                    await DisplayAlert(AppResource.DailogTitle, updateUserRoleResult.ResultMessage, AppResource.Close);
                }
                else
                {
                    // The record changes only after the server confirms the update.
                    toggledDictionary[_dto.roleName] = e.Value;
                }
            }
        }

    }
}
