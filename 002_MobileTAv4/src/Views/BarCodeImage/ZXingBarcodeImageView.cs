/*
 * Renders a barcode into an Image's source, using ZXing for the pixel pattern and SkiaSharp to
 * encode it as PNG. A change to any of the three bindable properties calls OnBarcodeChanged, which
 * clears the source when the value is empty and otherwise redraws the whole PNG.
 */
using System.IO;

using SkiaSharp;

using Xamarin.Forms;

using ZXing;
using ZXing.Common;

namespace MobileTAv4.Views.BarCodeImage
{
    /// <summary>
    /// An image of BarcodeValue drawn as BarcodeFormat with BarcodeOptions (size, margin), redrawn
    /// whenever one of them changes. An empty value shows nothing.
    /// </summary>
    public class ZXingBarcodeImageView : Image
    {
        /// <summary>
        /// QR_CODE is the default format. All three properties share the same change handler.
        /// </summary>
        public static readonly BindableProperty BarcodeFormatProperty =
            BindableProperty.Create(nameof(BarcodeFormat), typeof(BarcodeFormat), typeof(ZXingBarcodeImageView), BarcodeFormat.QR_CODE, propertyChanged: OnBarcodeChanged);

        /// <summary>
        /// When the options are null, DrawPng falls back to 300 by 300 pixels with a margin of 2.
        /// </summary>
        public static readonly BindableProperty BarcodeOptionsProperty =
            BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null, propertyChanged: OnBarcodeChanged);

        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null, propertyChanged: OnBarcodeChanged);

        public BarcodeFormat BarcodeFormat
        {
            get { return (BarcodeFormat)GetValue(BarcodeFormatProperty); }
            set { SetValue(BarcodeFormatProperty, value); }
        }

        public EncodingOptions BarcodeOptions
        {
            get { return (EncodingOptions)GetValue(BarcodeOptionsProperty); }
            set { SetValue(BarcodeOptionsProperty, value); }
        }

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        static void OnBarcodeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingBarcodeImageView)bindable;

            if (string.IsNullOrEmpty(view.BarcodeValue))
            {
                view.Source = null;
                return;
            }

            var png = view.DrawPng();
            // The PNG bytes are captured once, and each call of the stream factory wraps them in a
            // fresh MemoryStream, so the image can be read more than once.
            view.Source = ImageSource.FromStream(() => new MemoryStream(png));
        }

        /// <summary>
        /// The code as a black-on-white PNG.
        /// </summary>
        public byte[] DrawPng()
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat,
                Options = BarcodeOptions ?? new EncodingOptions { Width = 300, Height = 300, Margin = 2 }
            };
            var pixelData = writer.Write(BarcodeValue);

            // ZXing's pixels are BGRA, four bytes a pixel.
            var info = new SKImageInfo(pixelData.Width, pixelData.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul);
            // The bitmap matches ZXing's width, height and BGRA byte order, so the pixel array can
            // be copied straight into its memory.
            using (var bitmap = new SKBitmap(info))
            {
                // Copies width × height × 4 bytes; for example, a 300 by 300 result gives 360,000
                // bytes.
                System.Runtime.InteropServices.Marshal.Copy(pixelData.Pixels, 0, bitmap.GetPixels(), pixelData.Pixels.Length);
                using (var image = SKImage.FromBitmap(bitmap))
                using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
