/*
 * Hosts a notification list whose behaviour lives in a NotificationPageViewModel created by the
 * constructor and used as the binding context. The page listens to the view model's navigation,
 * menu-toggle and alert events and turns them into navigation pushes, slide-menu moves and
 * dialogs. As list rows appear, it marks unseen items seen and lets the view model decide whether
 * to load more. The IPageManager loading members read and write the view model's IsLoading flag.
 */
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage, IPageManager
    {
        public NotificationPage()
        {
            InitializeComponent();

            // Raising the slide menu first and the loading view second leaves the loading view on
            // top, so it also covers an open menu.
            absLayout.RaiseChild(slideMenu);
            absLayout.RaiseChild(loading);

            var viewmodel = new NotificationPageViewModel();
            viewmodel.Navigated += ViewModel_Navigated;
            viewmodel.ToggledMenu += ViewModel_ToggledMenu;
            viewmodel.Alert += ViewModel_Alert;
            BindingContext = viewmodel;
        }

        private async void ViewModel_Alert(object sender, string e)
        {
            await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, e, MobileTAv4.Resources.AppResource.Close);
        }

        private void ViewModel_ToggledMenu(object sender, ToggleMenuEventArgs e)
        {
            if (e.Toggled)
            {
                slideMenu.OpenMenu(null, e.Animation);
            }
            else
            {
                slideMenu.CloseMenu(e.Animation);
            }
        }

        private void ViewModel_Navigated(object sender, Page e)
        {
            // If the page has no Navigation, the push is skipped.
            Navigation?.PushAsync(e);
        }

        private void LvNotification_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var item = e.Item as NotificationBindingDTO;
            if(item != null)
            {
                var vm = this.BindingContext as NotificationPageViewModel;
                if(vm != null)
                {
                    if (!item.Seen)
                    {
                        vm.SeenNotificationContent(item);
                    }
                    // This runs for every row that appears, whether or not it was already seen.
                    vm.CheckLastItemAndLoadMore(item);
                }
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

        public bool IsPageLoading()
        {
            var viewmodel = this.BindingContext as NotificationPageViewModel;
            // If the binding context is not this view model, the page reports not loading.
            if (viewmodel == null)
                return false;
            
            return viewmodel.IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            var viewmodel = this.BindingContext as NotificationPageViewModel;
            if (viewmodel != null)
                viewmodel.IsLoading = flag;
        }
    }
}
