/*
 * Builds a report of each QR code the camera view reports: the decoded text, format, raw and
 * segment bytes, typed metadata entries and result points. The handler first decides under a lock
 * whether to drop the scan, then builds the report off the UI thread and posts the counter
 * increment and label update to the main thread.
 */
using MobileTAv4.Views.CustomCamera;

using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestQRScannerPage : ContentPage
    {
        /// <summary>
        /// These static fields are shared by every instance of this page, while _lastUpdate belongs
        /// to one instance.
        /// </summary>
        static object _lockDetected = new object();
        static String? _lastScannedCode = null;
        static int count = 0;

        DateTime _lastUpdate = DateTime.MinValue;
        int _intervalMS = 1000;

        public TestQRScannerPage()
        {
            InitializeComponent();
            this.BindingContext = this;
        }

        void CameraView_QRCodeDetected(object sender, ZXing.Result e)
        {
            String text = swEncoded.IsToggled ? e.GetThaiEncoindTextResult() : e.Text;

            lock (_lockDetected)
            {
                // With swInterval on, if a scan is accepted at 0 ms, one at 400 ms is dropped and
                // one at 1000 ms passes. The timestamp and the last code are updated on every
                // accepted scan, even when both switches are off.
                if ((swInterval.IsToggled && DateTime.Now - _lastUpdate < TimeSpan.FromMilliseconds(_intervalMS)) ||
                    (swCheckDup.IsToggled && _lastScannedCode != null && _lastScannedCode == text))
                {
                    return;
                }

                _lastUpdate = DateTime.Now;

                _lastScannedCode = text;
            }

            var rawText = String.Join(",", e.RawBytes.Select(x => x.ToString()).ToArray());

            var rawByte = e.GetByteSegment();
            var rawByteText = String.Join(",", rawByte.Select(x => x.ToString()).ToArray());

            var format = e.BarcodeFormat.ToString();

            var metaData = String.Join(",", e.ResultMetadata.Select(x => $"{x.Key.ToString()}:{x.Value}({x.Value.GetType()})").ToArray());

            // The string is built before count is incremented, so the first report shows [0].
            String str = $"[{count}] : {text}";
            var ptResult = String.Join(Environment.NewLine, e.ResultPoints.Select((x, i) => $"[{i}]: x = {x.X} , y = {x.Y}").ToArray());
            str += $"{Environment.NewLine}{Environment.NewLine}{format}";
            str += $"{Environment.NewLine}{Environment.NewLine}{rawText}";
            str += $"{Environment.NewLine}{Environment.NewLine}{rawByteText}";
            str += $"{Environment.NewLine}{Environment.NewLine}{metaData}";
            str += $"{Environment.NewLine}{Environment.NewLine}{ptResult}";

            Device.BeginInvokeOnMainThread(() =>
            {
                count++;

                lbResult.Text = str;
            });
        }
    }
}
