/*
 * Displays a list of members through a MemberPageViewModel that it builds and binds as its
 * BindingContext, and reacts to the view model's events by showing alerts, opening or closing the
 * slide menu and pushing pages. A tapped row either hands the member back to the caller and pops
 * the page (search mode) or opens Calendar2Page for that member. As list items appear, the view
 * model loads their pictures and may load more members.
 */
using System;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MobileTAv4.ViewModels.MemberPageViewModel;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberPage : ContentPage, IPageManager
    {
        private MemberPageViewModel _vm;
        /// <summary>
        /// Raised only in search mode, with the tapped member, just before this page pops; the
        /// caller must subscribe before pushing the page.
        /// </summary>
        public EventHandler<MembersWithPictureViewDTO> EmpSelected;
        public bool _seachEmp;
        private FlowAccessMode _flowAccessMode;

        public MemberPage()
        {
            InitializeComponent();

            // Raising the loading layers keeps them stacked above the list, so the overlay covers
            // the content while loading.
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(loading);

            // Matches calling the other constructor with its defaults: Manager mode, not in search
            // mode.
            _vm = new MemberPageViewModel(FlowAccessMode.Manager);
            _vm.RowTapped += _vm_RowTapped;
            _vm.Navigated += _vm_Navigated;
            _vm.ToggledMenu += _vm_ToggledMenu;
            _vm.Warning += _vm_Warning;
            _seachEmp = false;
            _flowAccessMode = FlowAccessMode.Manager;

            BindingContext = _vm;
        }

        public MemberPage(FlowAccessMode flowAccessMode = FlowAccessMode.Manager , bool seachEmp = false)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(loading);
            _vm = new MemberPageViewModel(flowAccessMode);
            _vm.RowTapped += _vm_RowTapped;
            _vm.Navigated += _vm_Navigated;
            _vm.ToggledMenu += _vm_ToggledMenu;
            _vm.Warning += _vm_Warning;
            _seachEmp = seachEmp;
            // The same mode goes to the view model and, later, to each Calendar2Page opened from a
            // row.
            _flowAccessMode = flowAccessMode;

            BindingContext = _vm;
        }

        private void _vm_Warning(object sender, string e)
        {
            DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, e, MobileTAv4.Resources.AppResource.Close);
        }

        private void _vm_ToggledMenu(object sender, ToggleMenuEventArgs e)
        {
            if (e.Toggled)
                slideMenu.OpenMenu(animation: e.Animation);
            else
                slideMenu.CloseMenu(animation: e.Animation);
        }

        private void _vm_Navigated(object sender, Page e)
        {
            Navigation?.PushAsync(e);
        }

        private void _vm_RowTapped(object sender, MembersWithPictureViewDTO members)
        {
            if (_seachEmp)
            {
                EmpSelected?.Invoke(sender, members);
                // The handler runs before the pop, while this page is still on the navigation
                // stack.
                Navigation?.PopAsync();
            }
            else
            {
                var page = new Calendar2Page(members , _flowAccessMode);
                Navigation?.PushAsync(page);
            }
          
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void CleanupPage()
        {
            GC.Collect();
        }

        private void MemberView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            MembersWithPictureViewDTO item = e.Item as MembersWithPictureViewDTO;
            // Items appearing while a load is running are skipped, so scrolling cannot start
            // overlapping loads.
            if (item != null && _vm != null && !_vm.IsLoading)
            {
                _vm?.LoadEmployeePicture(item.employeeId);
                _vm?.CheckAndLoadMoreMember(item);
            }
        }

        public bool IsPageLoading()
        {
            // A missing view model reports not loading.
            return _vm != null ? _vm.IsLoading : false;
        }

        public void SetPageLoading(bool flag)
        {
            if (_vm != null)
            {
                _vm.IsLoading = flag;
            }
        }


    }
}
