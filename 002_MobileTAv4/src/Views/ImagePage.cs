using System;
using System.IO;

using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// Shows one picture full screen, shown modally; the close button pops it. The picture is
    /// given as Base64 text (a file name is shown from the file).
    /// </summary>
    public class ImagePage : ContentPage
    {
        public ImagePage(string image)
        {
            ImageSource source = null;
            if (!string.IsNullOrEmpty(image))
            {
                try
                {
                    var bytes = Convert.FromBase64String(image);
                    source = ImageSource.FromStream(() => new MemoryStream(bytes));
                }
                catch (FormatException)
                {
                    source = ImageSource.FromFile(image);
                }
            }

            var close = new Button { Text = MobileTAv4.Resources.AppResource.Close, HorizontalOptions = LayoutOptions.End };
            close.Clicked += async (s, e) => await Navigation.PopModalAsync();

            BackgroundColor = Color.Black;
            Content = new StackLayout
            {
                Children =
                {
                    close,
                    new Image { Source = source, Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand }
                }
            };
        }
    }
}
