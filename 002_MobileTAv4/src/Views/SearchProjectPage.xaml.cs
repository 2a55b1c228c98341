/*
 * Shows a project search page bound to its own view model; tapping a project raises
 * ProjectSelected and then pops the page, so handlers must subscribe before it is pushed. Page
 * loading state lives only in the view model's IsLoading.
 */
using CloudTAAPIv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using MobileTAv4.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Services;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProjectPage : ContentPage, IPageManager
    {
        public event EventHandler<ProjectViewDTO> ProjectSelected;
        SearchProjectPageViewModel _vm;
        public SearchProjectPage()
        {
            InitializeComponent();
            // Raising the loading views last puts them above the other children of absLayout.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            BindingContext = _vm = new SearchProjectPageViewModel();
        }
        private void ListProject_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // If the item is not a ProjectViewDTO, p is null and handlers still receive it.
            var p = e.Item as ProjectViewDTO;
            ProjectSelected?.Invoke(sender, p);
            Navigation?.PopAsync();
        }
        public bool IsPageLoading()
        {
            // Reports false until the view model exists.
            return _vm != null && _vm.IsLoading == true;
        }

        public void SetPageLoading(bool flag)
        {
            if(_vm != null)
                _vm.IsLoading = flag;
        }
    }
}
