/*
 * Hosts an Android camera preview on a SurfaceView for a CameraView. When the element changes, the
 * event subscriptions move from the old element to the new one, the camera chosen by CameraOptions
 * is opened, and a repeating timer starts calling NextFrame. NextFrame takes a picture when a
 * frame is wanted and none is pending. OnPictureTaken is the one callback for both shutter photos
 * and frame pictures, and it tells them apart by onShutter. onFrame keeps frame pictures from
 * piling up, and onShutter holds them back while a photo is pending. The camera is released on
 * reopen, when the view leaves the app, and on dispose.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Luxand;
using MobileTAv4.CustomCamera;
using MobileTAv4.Droid.Renderers.CustomCamera;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ZXing;
using ZXing.Common;

using Camera = Android.Hardware.Camera;

[assembly: ExportRenderer(typeof(CameraView), typeof(CameraViewRenderer))]
namespace MobileTAv4.Droid.Renderers.CustomCamera
{
    /// <summary>
    /// Shows the camera for a CameraView and reports back through its Raise methods: each frame is
    /// read for a QR code (QRCodeDetectionEnabled) or, for the face camera (CameraViewWrapper, while
    /// IsCameraOpen), handed to the face processor; Shutter saves a photo. Frames are taken
    /// QRCodeRecognitionFrameRate times a second while the view is on screen.
    /// </summary>
    public class CameraViewRenderer : ViewRenderer<CameraView, SurfaceView>, Camera.IPictureCallback
    {
        /// <summary>
        /// Null while no camera is open or after Open failed; each use checks for that.
        /// </summary>
        Camera camera;
        bool onFrame;
        bool onShutter;

        public CameraViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CameraView> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                // The SurfaceView is made once; later element changes reuse it.
                SetNativeControl(new SurfaceView(Context));
            }

            if (e.OldElement != null)
            {
                e.OldElement.ShutterClicked -= Element_ShutterClicked;
                e.OldElement.PreviewRestartRequested -= Element_PreviewRestartRequested;
            }
            if (e.NewElement != null)
            {
                e.NewElement.ShutterClicked += Element_ShutterClicked;
                e.NewElement.PreviewRestartRequested += Element_PreviewRestartRequested;
                OpenCamera();
                var element = e.NewElement;
                // For example, a rate of 5 gives a 200 ms interval, and a rate of 0 or below is
                // taken as 1, giving 1000 ms. Each element gets its own timer; the timer captures
                // the element, which lets NextFrame stop it once the renderer serves another
                // element.
                Device.StartTimer(TimeSpan.FromMilliseconds(1000d / Math.Max(1, element.QRCodeRecognitionFrameRate)), () => NextFrame(element));
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == CameraView.CameraOptionsProperty.PropertyName)
            {
                // A new CameraOptions value, which selects the camera, reopens the camera.
                OpenCamera();
            }
        }

        void OpenCamera()
        {
            // The previous camera is released before another Open, so a reopen never holds two
            // cameras.
            CloseCamera();
            try
            {
                // CameraOptions cast to int is the camera id that Camera.Open takes.
                camera = Camera.Open((int)Element.CameraOptions);
                camera.StartPreview();
                Element.RaiseOnAvailable(true);
            }
            catch (Exception ex)
            {
                // Leaving camera null sends later calls down the not-available path: Shutter
                // raises a failure and NextFrame takes no picture.
                camera = null;
                Android.Util.Log.Error("CameraView", ex.Message);
                Element.RaiseOnAvailable(false);
            }
        }

        void CloseCamera()
        {
            if (camera != null)
            {
                camera.StopPreview();
                camera.Release();
                camera = null;
            }
        }

        /// <summary>
        /// Takes the next frame while the view is still on screen; once it has left, the camera is
        /// released and the timer stops.
        /// </summary>
        bool NextFrame(CameraView element)
        {
            // Walks up the parents; a chain that ends in null instead of the Application means the
            // view has left the app.
            Element e = element;
            while (e != null && !(e is Xamarin.Forms.Application))
                e = e.Parent;
            if (e == null || Element != element)
            {
                // The camera is closed only while this element is still the renderer's own;
                // otherwise it belongs to the newer element, whose timer is running.
                if (Element == element)
                    CloseCamera();
                // Returning false ends the Device.StartTimer loop.
                return false;
            }
            var wantsFrame = element.QRCodeDetectionEnabled || (element is CameraViewWrapper && element.IsCameraOpen);
            // No new picture is taken while a frame or a shutter picture is still pending.
            if (camera != null && wantsFrame && !onFrame && !onShutter)
            {
                onFrame = true;
                camera.TakePicture(null, null, null, this);
            }
            return true;
        }

        private void Element_ShutterClicked(object sender, EventArgs e)
        {
            if (camera == null)
            {
                Element.RaiseMediaCaptureFailed("The camera is not available.");
                return;
            }
            // Set before TakePicture, so the callback treats the result as a photo and NextFrame
            // skips frames until it arrives.
            onShutter = true;
            camera.TakePicture(null, null, null, this);
        }

        private void Element_PreviewRestartRequested(object sender, EventArgs e)
        {
            camera?.StartPreview();
        }

        public void OnPictureTaken(byte[] data, Camera camera)
        {
            // Taking a picture stops the preview; it is started again for the next frame.
            camera.StartPreview();
            if (Element == null)
            {
                return;
            }
            if (onShutter)
            {
                // Both flags are cleared, so frame pictures resume on the next tick.
                onShutter = false;
                onFrame = false;
                if (data == null || data.Length == 0)
                {
                    Element.RaiseMediaCaptureFailed("No picture was taken.");
                    return;
                }
                var info = new Camera.CameraInfo();
                Camera.GetCameraInfo((int)Element.CameraOptions, info);
                // Rotation is the camera's mounting orientation in degrees (0, 90, 180 or 270);
                // the image bytes are passed unrotated.
                Element.RaiseMediaCaptured(new MediaCapturedEventArgs { ImageData = data, Rotation = info.Orientation });
                return;
            }
            onFrame = false;

            // Bytes that cannot be decoded give a null bitmap, and that frame is dropped.
            var bitmap = data == null ? null : BitmapFactory.DecodeByteArray(data, 0, data.Length);
            if (bitmap == null)
            {
                return;
            }
            if (Element.QRCodeDetectionEnabled)
            {
                var result = new ZXing.QrCode.QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(new BitmapLuminanceSource(bitmap))));
                // A frame without a code raises no event.
                if (result != null)
                {
                    Element.RaiseQRCodeDetected(result);
                }
            }
            if (Element is CameraViewWrapper wrapper && wrapper.IsCameraOpen)
            {
                // The face processor reads four bytes a pixel (32-bit colour).
                int[] pixels = new int[bitmap.Width * bitmap.Height];
                bitmap.GetPixels(pixels, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);
                // Each int pixel becomes four bytes; a 640×480 bitmap gives 307,200 ints and
                // 1,228,800 bytes, and BlockCopy's length counts bytes, so the whole array is
                // copied.
                byte[] frame = new byte[pixels.Length * 4];
                Buffer.BlockCopy(pixels, 0, frame, 0, frame.Length);
                var report = FacesProcessor.Instance.GetFaceReport(frame, bitmap.Width, bitmap.Height);
                if (report != null)
                {
                    wrapper.RaiseStatusReported(report);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the renderer releases the camera for other users.
                CloseCamera();
            }
            base.Dispose(disposing);
        }
    }
}
