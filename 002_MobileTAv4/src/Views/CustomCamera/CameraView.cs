using System;

using MobileTAv4.Views;
using MobileTAv4.Views.CustomCamera;

using Xamarin.Forms;

namespace MobileTAv4.CustomCamera
{
    /// <summary>
    /// The camera preview. The platform side shows the camera and reports back through the
    /// Raise methods: a photo after Shutter, a detected QR code, whether the camera is available.
    /// </summary>
    public class CameraView : View
    {
        public static readonly BindableProperty CameraOptionsProperty =
            BindableProperty.Create(nameof(CameraOptions), typeof(CameraOptions), typeof(CameraView), CameraOptions.Rear);

        public static readonly BindableProperty CaptureModeProperty =
            BindableProperty.Create(nameof(CaptureMode), typeof(CameraCaptureMode), typeof(CameraView), CameraCaptureMode.Default);

        public static readonly BindableProperty FlashModeProperty =
            BindableProperty.Create(nameof(FlashMode), typeof(CameraFlashMode), typeof(CameraView), CameraFlashMode.Off);

        public static readonly BindableProperty IsCameraOpenProperty =
            BindableProperty.Create(nameof(IsCameraOpen), typeof(bool), typeof(CameraView), false);

        /// <summary>
        /// Every value set is clamped to the range 1 to MaxZoom. With MaxZoom at 4, setting 6 gives
        /// 4 and setting 0.5 gives 1. The clamp runs only when Zoom is set, so lowering MaxZoom
        /// later leaves a larger Zoom in place.
        /// </summary>
        public static readonly BindableProperty ZoomProperty =
            BindableProperty.Create(nameof(Zoom), typeof(double), typeof(CameraView), 1d,
                coerceValue: (bindable, value) => Math.Max(1d, Math.Min((double)value, ((CameraView)bindable).MaxZoom)));

        /// <summary>
        /// With the default of 1, every Zoom coerces to 1, so MaxZoom has to be raised before
        /// zooming has any effect. A MaxZoom below 1 still yields 1, because the lower bound is
        /// applied last.
        /// </summary>
        public static readonly BindableProperty MaxZoomProperty =
            BindableProperty.Create(nameof(MaxZoom), typeof(double), typeof(CameraView), 1d);

        public static readonly BindableProperty ImageProcessingModeProperty =
            BindableProperty.Create(nameof(ImageProcessingMode), typeof(ImageProcessingMode), typeof(CameraView), ImageProcessingMode.None);

        public static readonly BindableProperty QRCodeDetectionEnabledProperty =
            BindableProperty.Create(nameof(QRCodeDetectionEnabled), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty ControlBarcodeResultDuplicateProperty =
            BindableProperty.Create(nameof(ControlBarcodeResultDuplicate), typeof(bool), typeof(CameraView), false);

        public static readonly BindableProperty QRCodeRecognitionFrameRateProperty =
            BindableProperty.Create(nameof(QRCodeRecognitionFrameRate), typeof(int), typeof(CameraView), 12);

        public event EventHandler<bool> OnAvailable;
        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;
        public event EventHandler<string> MediaCaptureFailed;
        public event EventHandler<ZXing.Result> QRCodeDetected;

        /// <summary>
        /// Raised for the platform side: take a photo, or restart the preview.
        /// </summary>
        public event EventHandler ShutterClicked;
        public event EventHandler PreviewRestartRequested;

        public CameraOptions CameraOptions
        {
            get { return (CameraOptions)GetValue(CameraOptionsProperty); }
            set { SetValue(CameraOptionsProperty, value); }
        }

        public CameraCaptureMode CaptureMode
        {
            get { return (CameraCaptureMode)GetValue(CaptureModeProperty); }
            set { SetValue(CaptureModeProperty, value); }
        }

        public CameraFlashMode FlashMode
        {
            get { return (CameraFlashMode)GetValue(FlashModeProperty); }
            set { SetValue(FlashModeProperty, value); }
        }

        public bool IsCameraOpen
        {
            get { return (bool)GetValue(IsCameraOpenProperty); }
            set { SetValue(IsCameraOpenProperty, value); }
        }

        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public double MaxZoom
        {
            get { return (double)GetValue(MaxZoomProperty); }
            set { SetValue(MaxZoomProperty, value); }
        }

        public ImageProcessingMode ImageProcessingMode
        {
            get { return (ImageProcessingMode)GetValue(ImageProcessingModeProperty); }
            set { SetValue(ImageProcessingModeProperty, value); }
        }

        public bool QRCodeDetectionEnabled
        {
            get { return (bool)GetValue(QRCodeDetectionEnabledProperty); }
            set { SetValue(QRCodeDetectionEnabledProperty, value); }
        }

        /// <summary>
        /// When true, a code equal to the last one reported is not reported again.
        /// </summary>
        public bool ControlBarcodeResultDuplicate
        {
            get { return (bool)GetValue(ControlBarcodeResultDuplicateProperty); }
            set { SetValue(ControlBarcodeResultDuplicateProperty, value); }
        }

        public int QRCodeRecognitionFrameRate
        {
            get { return (int)GetValue(QRCodeRecognitionFrameRateProperty); }
            set { SetValue(QRCodeRecognitionFrameRateProperty, value); }
        }

        /// <summary>
        /// The text of the last code passed to handlers. It is updated even while
        /// ControlBarcodeResultDuplicate is off and is never cleared, so turning the flag on, or
        /// restarting the preview, still suppresses that same code.
        /// </summary>
        string _lastCode;

        /// <summary>
        /// Only raises ShutterClicked. With no platform subscriber, this call takes no photo.
        /// </summary>
        public void Shutter()
        {
            ShutterClicked?.Invoke(this, EventArgs.Empty);
        }

        public void RestartCameraPreview()
        {
            PreviewRestartRequested?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseOnAvailable(bool available)
        {
            OnAvailable?.Invoke(this, available);
        }

        public void RaiseMediaCaptured(MediaCapturedEventArgs args)
        {
            MediaCaptured?.Invoke(this, args);
        }

        public void RaiseMediaCaptureFailed(string message)
        {
            MediaCaptureFailed?.Invoke(this, message);
        }

        public void RaiseQRCodeDetected(ZXing.Result result)
        {
            // A code dropped here leaves _lastCode unchanged.
            if (!QRCodeDetectionEnabled || result == null)
            {
                return;
            }

            // Only the previous code is compared, using ordinary string equality, so the sequence
            // A, B, A reports all three.
            if (ControlBarcodeResultDuplicate && result.Text == _lastCode)
            {
                return;
            }

            // Stored before handlers run, so a handler that raises the same code again is
            // suppressed when the duplicate check is on.
            _lastCode = result.Text;
            QRCodeDetected?.Invoke(this, result);
        }
    }
}
