/*
 * The constructor shows a centered 40 by 40 running activity indicator coloured from the
 * "pixelGreen" application resource. Then it starts loading the initial data.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class CustomMap : ContentView
    {
        public CustomMap()
        {
            ActivityIndicator thinking = new ActivityIndicator
            {
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsRunning = true,
                Color = (Color)Application.Current.Resources["pixelGreen"],
            };
            Content = thinking;
            // Not awaited, so the constructor returns before loading finishes.
            LoadingInitialDataAsync();
        }
    }
}
