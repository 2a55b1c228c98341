/*
 * Shows an employee's details, with state and actions held in a view model; the page wires that
 * view model to its XAML controls and turns its events into alerts and navigation. Every
 * constructor runs the same steps in the same order and differs only in which view model
 * constructor it calls. A success reported by the view model is passed on to subscribers of
 * EmployeesNeedRefresh before its message is shown.
 */
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDetailPage2 : ContentPage
    {
        /// <summary>
        /// Created once by whichever constructor runs, and used as the BindingContext; its events
        /// are subscribed for the page's lifetime.
        /// </summary>
        EmployeeDetail2PageViewModel _vm;
        /// <summary>
        /// Raised with the view model as sender and empty arguments whenever the view model reports
        /// success, so whoever opened the page can react.
        /// </summary>
        public event EventHandler EmployeesNeedRefresh;
        public EmployeeDetailPage2()
        {
            // Must run first: it creates absLayout, the lists and the pickers that the following
            // steps use.
            InitializeComponent();
            
            // Moving the loading layer to the end of absLayout's children draws it above the other
            // content.
            absLayout.RaiseChild(loading_layout);
            SetItemTemplates();
            _vm = new EmployeeDetail2PageViewModel();
            SetPickerUpdateMode();
            SubscribeVMEvent();
            
            // Set last, so templates, picker modes and event handlers are in place before bound
            // values start flowing.
            BindingContext = _vm;
        }

        void SetPickerUpdateMode()
        {
            // On iOS the picker value is committed as the wheel turns rather than only when Done
            // is tapped; other platforms ignore this setting.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(sDate, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.Immediately);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(eDate, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.Immediately);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(lockUntil, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.Immediately);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(pkHour, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.Immediately);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(pkMin, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.Immediately);
        }

        public EmployeeDetailPage2(EmployeeViewDTO employee, bool enableToolbar = true)
        {
            InitializeComponent();
            
            absLayout.RaiseChild(loading_layout);
            SetItemTemplates();
            // enableToolbar is passed through unchanged and defaults to true; the view model
            // decides what it controls.
            _vm = new EmployeeDetail2PageViewModel(employee, enableToolbar);
            SetPickerUpdateMode();
            SubscribeVMEvent();
            
            BindingContext = _vm;
        }

        public EmployeeDetailPage2(string employeeId, bool enableToolbar = true)
        {
            InitializeComponent();
            
            absLayout.RaiseChild(loading_layout);
            SetItemTemplates();
            _vm = new EmployeeDetail2PageViewModel(employeeId, enableToolbar);
            SetPickerUpdateMode();
            SubscribeVMEvent();
            
            BindingContext = _vm;
        }


        // The rows of the organisation and role lists are built by their template pieces.
        void SetItemTemplates()
        {
            BindableLayout.SetItemTemplate(lstOrgs, new DataTemplate(LoadOrganizationItemTemplate));
            BindableLayout.SetItemTemplate(lstRoles, CreateSwitchItemTemplate());
        }

        void SubscribeVMEvent()
        {
            if(_vm != null)
            {
                _vm.Success += _vm_Success;
                _vm.PushNavigation += _vm_PushNavigation;
                _vm.PushModal += _vm_PushModal;
                _vm.Warning += _vm_Warning;
            }
        }
        private void _vm_Warning(object sender, string msg)
        {
            DisplayAlert(AppResource.DailogTitle, msg, AppResource.Close);
        }
        private async void _vm_Success(object sender, SuccessEventArgs e)
        {
            // Subscribers are notified before the alert, so they update while the message is still
            // on screen.
            EmployeesNeedRefresh?.Invoke(sender, EventArgs.Empty);
            await DisplayAlert(AppResource.DailogTitle, e.Message, AppResource.Close);
            if (e.PopPage)
            {
                // Reached only after the alert is dismissed, because DisplayAlert is awaited; the
                // pop is queued on the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopAsync();
                });
                
            }
        }

        private void _vm_PushModal(object sender, Page e)
        {
            // The view model supplies the page; this page only chooses modal rather than stack
            // navigation.
            Navigation.PushModalAsync(e);
        }

        private void _vm_PushNavigation(object sender, Page e)
        {
            Navigation.PushAsync(e);
        }
        private void _vm_EmployeesNeedRefresh(object sender, System.EventArgs e)
        {
            EmployeesNeedRefresh?.Invoke(sender, e);
        }
    }

}
