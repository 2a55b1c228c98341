/*
 * Shows a QR code sized to the screen width, with methods to change the encoded value or remove
 * the code from view.
 */
using Xamarin.Forms;
using MobileTAv4.Helpers;
using MobileTAv4.Views.BarCodeImage;
namespace MobileTAv4.Views
{
    public class QRCodeView : ContentView
    {
        ZXingBarcodeImageView qrcode = null;

        public QRCodeView(string value)
        {
            // The view's requested size comes from Utility.PixelToDp on the display's pixel width
            // and scale, while the encoded bitmap below uses the raw pixel width.
            var size = Utility.PixelToDp(App.Display.WidthPx, App.Display.Scale);
            qrcode = new ZXingBarcodeImageView()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                BarcodeOptions = new ZXing.Common.EncodingOptions()
                {
                    Height = App.Display.WidthPx,
                    Width = App.Display.WidthPx,
                    Margin = 2,
                },
                BarcodeValue = value,

            };
            // Equal width and height keep the square code displayed square.
            qrcode.WidthRequest = size;
            qrcode.HeightRequest = size;
            Content = qrcode;
        }

        public void ChangeCode(string qrcode)
        {
            // ClearQRCode only clears Content, so after it this still updates the field's view,
            // which is no longer shown.
            if (this.qrcode != null)
            {
                this.qrcode.BarcodeValue = qrcode;
            }
        }

        public void ClearQRCode()
        {
            Content = null;
        }
    }
}
