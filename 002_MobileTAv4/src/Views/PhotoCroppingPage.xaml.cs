/*
 * Shows a base64-encoded image in a cropping canvas and reports the chosen crop to subscribers.
 * The constructor decodes the image, hosts a PhotoCropperCanvasView in canvasViewHost and binds
 * the page to itself so the XAML can reach DoneCommand. Executing DoneCommand raises Done with the
 * unchanged base64 string and the cropper's current rectangle, then closes the page.
 */
using System;
using System.Windows.Input;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoCroppingPage : ContentPage
    {
        private PhotoCropperCanvasView photoCropper;
        private string _base64;

        public ICommand DoneCommand
        {
            // Each read builds a new Command, which does nothing while the cropper is null.
            get
            {
                return new Command(() =>
                {
                    if (photoCropper != null)
                    {
                        // Done fires before navigation, so handlers get the data even if closing
                        // the page fails.
                        Done?.Invoke(this, new DoneEventArgs(_base64, photoCropper.CroppedRect));
                        try
                        {
                            Navigation?.PopAsync();
                        }
                        catch (Exception)
                        {
                            // If popping from the navigation stack throws, a modal pop is tried
                            // next, and a failure there is ignored.
                            try
                            {
                                Navigation?.PopModalAsync();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                });
            }
        }

        public event EventHandler<DoneEventArgs> Done;

        public class DoneEventArgs
        {
            public string Base64 { get; set; }
            public SKRect CropPosition { get; set; }
            public DoneEventArgs(string image, SKRect crop)
            {
                Base64 = image;
                CropPosition = crop;
            }
        }

        public PhotoCroppingPage(string base64)
        {
            InitializeComponent();
            _base64 = base64;
            // Convert.FromBase64String throws FormatException on malformed input, so the page
            // cannot be constructed from it.
            var bitmap = SKBitmap.FromImage(SKImage.FromEncodedData(Convert.FromBase64String(_base64)));
            photoCropper = new PhotoCropperCanvasView(bitmap, 1f, 0.333f);
            canvasViewHost.Children.Add(photoCropper);

            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
