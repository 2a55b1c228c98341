/*
 * Page driving an XAML-defined live camera: buttons open, close or switch it, and fetching its
 * stream shows a loading overlay before opening the result modally.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestLiveCamera : ContentPage
    {
        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                // Notifies bindings so the loading overlay shows or hides.
                OnPropertyChanged("IsLoading");
            }
        }
        public TestLiveCamera()
        {
            InitializeComponent();
            // Raising both loading views draws them above absLayout's other children.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            // XAML bindings resolve IsLoading against this page itself.
            BindingContext = this;
        }

        private void btnOpen_Clicked(object sender, EventArgs e) => liveCamera.Open();
        private void btnClose_Clicked(object sender, EventArgs e) => liveCamera.Close();
        private void btnSwitch_Clicked(object sender, EventArgs e) => liveCamera.Switch();
        private async void btnGetData_Clicked(object sender, EventArgs e)
        {
            IsLoading = true;
            var data = await liveCamera.GetStreamAsync();
            IsLoading = false;

            // The user may leave during the await, so navigation needs non-empty data and
            // App.CurrentPageIs still reporting this page type.
            if (!string.IsNullOrEmpty(data) && App.CurrentPageIs(typeof(TestLiveCamera)))
                await Navigation.PushModalAsync(new ImagePage(data));
        }
    }
}
