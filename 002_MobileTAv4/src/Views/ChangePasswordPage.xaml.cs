/*
 * Builds the change-password screen, lifts its loading overlay above the other content, and binds
 * the page to a view model that is given the page's navigation.
 */
using MobileTAv4.ViewModels;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        ChangePasswordPageViewModel _vm;
        public ChangePasswordPage()
        {
            InitializeComponent();
            // Each RaiseChild moves the element to the top of absLayout, so loading_layout, raised
            // last, draws above loading and the form.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            BindingContext = _vm = new ChangePasswordPageViewModel(Navigation);
        }
    }
}
