using System;
using SkiaSharp;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// Shows the photo to crop and holds the crop: the largest rectangle of the given aspect ratio
    /// (width / height) centred on the bitmap, in the bitmap's pixels.
    /// </summary>
    public class PhotoCropperCanvasView : ContentView
    {
        readonly SKBitmap _bitmap;

        public PhotoCropperCanvasView(SKBitmap bitmap, float aspectRatio, float minimumRatio)
        {
            _bitmap = bitmap;
            AspectRatio = aspectRatio;
            MinimumRatio = minimumRatio;

            float width = bitmap.Width, height = bitmap.Height;
            if (width / height > aspectRatio)
                width = height * aspectRatio;
            else
                height = width / aspectRatio;
            CroppedRect = SKRect.Create((bitmap.Width - width) / 2, (bitmap.Height - height) / 2, width, height);

            var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
            Content = new Image { Aspect = Aspect.AspectFit, Source = ImageSource.FromStream(() => new System.IO.MemoryStream(data)) };
        }

        public float AspectRatio { get; }

        /// <summary>
        /// The smallest crop allowed, as a share of the bitmap's shorter side.
        /// </summary>
        public float MinimumRatio { get; }

        public SKRect CroppedRect { get; set; }
    }
}
