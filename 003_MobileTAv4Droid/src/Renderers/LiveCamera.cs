/*
 * Hosts an Android camera preview in a ViewGroup built around one SurfaceView, using the
 * android.hardware.Camera API. The surface holder calls back into this class. When the surface
 * changes, it sets preview size, focus, picture size and rotation, then starts the preview and
 * sets IsPreviewing. When the surface is destroyed, it stops and releases the camera. OnMeasure
 * picks the preview size from the camera's supported sizes, and OnLayout sizes the surface from
 * it. IsPreviewing gates zoom and capture, and a capture hands the JPEG as Base64 to the awaiting
 * caller through OnPictureTaken and stops the preview.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.Runtime;
using Android.Views;
using MobileTAv4.Helpers;
using Xamarin.Essentials;

using Camera = Android.Hardware.Camera;
namespace MobileTAv4.Droid.Renderers
{
    public sealed class LiveCamera : ViewGroup, ISurfaceHolderCallback, Camera.IPictureCallback, Camera.IPreviewCallback, Camera.IShutterCallback, Camera.IAutoFocusCallback, Camera.IFaceDetectionListener
    {
        SurfaceView surfaceView;
        ISurfaceHolder holder;
        /// <summary>
        /// Chosen in OnMeasure and applied in SurfaceChanged.
        /// </summary>
        Android.Hardware.Camera.Size previewSize;
        /// <summary>
        /// Filled when a camera is assigned to Preview; it keeps the last camera's sizes when
        /// Preview is set to null.
        /// </summary>
        IList<Camera.Size> supportedPreviewSizes;
        Android.Hardware.Camera camera;
        IWindowManager windowManager;

        /// <summary>
        /// Set after StartPreview in SurfaceChanged and cleared after a capture; zoom and capture
        /// do nothing while it is false.
        /// </summary>
        public bool IsPreviewing { get; set; }
        /// <summary>
        /// Read before the camera is stopped or released so face detection is stopped first.
        /// </summary>
        public bool IsFaceDetecting { get; set; }

        public Android.Hardware.Camera Preview
        {
            get
            {
                return camera;
            }
            // Assigning a camera reads its supported preview sizes and requests layout, so
            // OnMeasure can choose a preview size.
            set
            {
                camera = value;
                if (camera != null)
                {
                    supportedPreviewSizes = Preview.GetParameters().SupportedPreviewSizes;

                    RequestLayout();
                }
            }
        }
        public MobileTAv4.Views.CameraOptions CurrentCamera { get; set; }
        /// <summary>
        /// Creates the surface with no camera; until Preview is assigned, the surface callbacks do
        /// nothing.
        /// </summary>
        public LiveCamera(Context context) : base(context)
        {
            surfaceView = new SurfaceView(context);
            surfaceView.SetBackgroundColor(Android.Graphics.Color.Black);
            AddView(surfaceView);
            windowManager = Android.Runtime.Extensions.JavaCast<IWindowManager>(Context.GetSystemService(Context.WindowService));
            IsPreviewing = false;

            holder = surfaceView.Holder;
            holder.AddCallback(this);
        }

        /// <summary>
        /// Opens the camera whose id is the numeric value of the CameraOptions enum; Camera.Open
        /// throws if that camera is absent or held elsewhere. Unlike the other constructor, it
        /// leaves the surface background unset.
        /// </summary>
        public LiveCamera(Context context, MobileTAv4.Views.CameraOptions cameraOption) : base(context)
        {
            surfaceView = new SurfaceView(context);
            AddView(surfaceView);
            windowManager = Android.Runtime.Extensions.JavaCast<IWindowManager>(Context.GetSystemService(Context.WindowService));
            IsPreviewing = false;

            holder = surfaceView.Holder;
            holder.AddCallback(this);
            CurrentCamera = cameraOption;
            Preview = Android.Hardware.Camera.Open((int)CurrentCamera);

        }

        /// <summary>
        /// Recomputes previewSize on every measure once supported sizes are known, using the
        /// measured width.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = ResolveSize(SuggestedMinimumWidth, widthMeasureSpec);
            var height = ResolveSize(SuggestedMinimumHeight, heightMeasureSpec);

            SetMeasuredDimension(width, height);

            if (supportedPreviewSizes != null)
            {
                previewSize = GetOptimalPreviewSize(supportedPreviewSizes, width, height);
            }
        }
        /// <summary>
        /// Lays the surface out from the top-left, r wide and r times the preview aspect ratio
        /// tall, rounded up. Example: a 640x480 preview (ratio 1.333) with r 1080 gives a surface
        /// 1080 wide and 1440 tall. Nothing is laid out until previewSize exists.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (previewSize != null)
            {
                var ratio = (double)previewSize.Width / previewSize.Height;
                var width = (int)Math.Ceiling(r * ratio);
                var left = 0;
                var top = 0;
                var right = r;
                var bottom = width;

                int childWidth = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
                int childHeight = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

                surfaceView.Measure(childWidth, childHeight);
                surfaceView.Layout(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Binds the camera to the new surface; any exception is caught and dropped, so a failed
        /// bind goes unreported.
        /// </summary>
        public void SurfaceCreated(ISurfaceHolder holder)
        {
            try
            {
                if (Preview != null)
                {
                    Preview.SetPreviewDisplay(holder);
                }
            }
            catch (Exception)
            { }


        }

        /// <summary>
        /// Releases the camera when the surface goes away and sets Preview to null, after which
        /// SurfaceChanged and zoom do nothing.
        /// </summary>
        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            if (Preview != null)
            {
                Preview.StopPreview();
                if (IsFaceDetecting)
                {
                    Preview.StopFaceDetection();
                    IsFaceDetecting = false;
                }
                Preview.CancelAutoFocus();
                Preview.Release();
                Preview = null;
            }
        }
        /// <summary>
        /// Relies on previewSize already chosen by OnMeasure; all settings go in one SetParameters
        /// call before StartPreview.
        /// </summary>
        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Android.Graphics.Format format, int width, int height)
        {
            if (Preview != null)
            {
                var parameters = Preview.GetParameters();
                parameters.SetPreviewSize(previewSize.Width, previewSize.Height);
                parameters.PictureFormat = ImageFormatType.Jpeg;
                parameters.JpegQuality = 100;
                // Prefers continuous picture focus, then auto; if neither is listed, the camera's
                // focus mode stays as it was.
                if (parameters.SupportedFocusModes != null && parameters.SupportedFocusModes.Contains("continuous-picture"))
                {
                    parameters.FocusMode = "continuous-picture";
                }
                else if (parameters.SupportedFocusModes != null && parameters.SupportedFocusModes.Contains("auto"))
                {
                    parameters.FocusMode = "auto";
                }
                Camera.Size size = GetOptimalPictureSize(parameters.SupportedPictureSizes);
                if (size != null)
                {
                    parameters.SetPictureSize(size.Width, size.Height);
                }

                // Sets auto white balance only when the lock flag reads true and auto is listed.
                if ((parameters.AutoWhiteBalanceLock) && (parameters.SupportedWhiteBalance != null) && parameters.SupportedWhiteBalance.Contains("auto"))
                {
                    parameters.WhiteBalance = "auto";
                }

                RequestLayout();


                // Rotation180 has no case, so the display orientation set earlier stays.
                switch (windowManager.DefaultDisplay.Rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        Preview.SetDisplayOrientation(90);
                        break;
                    case SurfaceOrientation.Rotation90:
                        Preview.SetDisplayOrientation(0);
                        break;
                    case SurfaceOrientation.Rotation270:
                        Preview.SetDisplayOrientation(180);
                        break;
                }

                Camera.CameraInfo cameraInfo = new Camera.CameraInfo();
                Camera.GetCameraInfo((int)CurrentCamera, cameraInfo);

                // Rotation is an enum of 0 to 3, not degrees, so it is scaled by 90. For
                // example, Rotation90 (1) gives 90 degrees.
                var degrees = (int)windowManager.DefaultDisplay.Rotation * 90;
                var result = 0;
                if (cameraInfo.Facing == CameraFacing.Front)
                {
                    // Adding 360 keeps the value non-negative before the modulo; for example,
                    // sensor orientation 90 with Rotation270 gives (90 - 270 + 360) % 360 = 180.
                    result = (cameraInfo.Orientation - degrees + 360) % 360;
                }
                else
                {  // back-facing
                    result = (cameraInfo.Orientation - degrees + 360) % 360;
                }

                // This rotation is applied to captured JPEGs, while SetDisplayOrientation above
                // only turns the on-screen preview.
                parameters.SetRotation(result);
                Preview.SetParameters(parameters);

                Preview.StartPreview();
                IsPreviewing = true;
            }
        }

        /// <summary>
        /// Returns null for a null list. It makes up to three passes, each keeping the size whose
        /// long side is nearest 480, and a strictly nearer size is needed to replace the current
        /// pick, so the first of equal candidates stays. The first pass takes landscape sizes
        /// within 0.1 of 4:3, the second any size within 0.1 of 16:9 measured on its long side, and
        /// the third any size. Example: 640x480 and 320x240 are both 160 from 480, so whichever
        /// comes first wins.
        /// </summary>
        Android.Hardware.Camera.Size GetOptimalPictureSize(IList<Android.Hardware.Camera.Size> sizes)
        {
            if (sizes == null)
            {
                return null;
            }

            Android.Hardware.Camera.Size optimalSize = null;
            double screenAspectRatio = 16f / 9f;
            double targetAspectRatio = 4f / 3f;
            double ASPECT_TOLERANCE = 0.1;
            int areaPixelPicture = 480;

            // Try to find a size matching aspect ratio and size
            int minPictureSizeDelta = int.MaxValue;
            foreach (var size in sizes)
            {
                if (size.Width > size.Height)
                {
                    var ratio = (double)size.Width / size.Height;
                    var width = size.Width;
                    if (Math.Abs(ratio - targetAspectRatio) > ASPECT_TOLERANCE)
                        continue;

                    if (Math.Abs(width - areaPixelPicture) < minPictureSizeDelta)
                    {
                        minPictureSizeDelta = Math.Abs(width - ((int)areaPixelPicture));
                        optimalSize = size;
                    }
                }
            }

            if (optimalSize != null)
                return optimalSize;

            // minPictureSizeDelta is still int.MaxValue whenever the previous pass found nothing,
            // so this pass starts fresh.
            foreach (var size in sizes)
            {
                double ratio; int width;
                if (size.Width > size.Height)
                {
                    ratio = (double)size.Width / size.Height;
                    width = size.Width;
                }
                else
                {
                    ratio = (double)size.Height / size.Width;
                    width = size.Height;
                }

                if (Math.Abs(ratio - screenAspectRatio) > ASPECT_TOLERANCE)
                    continue;

                if (Math.Abs(width - ((int)areaPixelPicture)) < minPictureSizeDelta)
                {
                    minPictureSizeDelta = Math.Abs(width - ((int)areaPixelPicture));
                    optimalSize = size;
                }
            }

            if (optimalSize != null)
                return optimalSize;

            foreach (var size in sizes)
            {
                int width;
                if (size.Width > size.Height)
                {

                    width = size.Width;
                }
                else
                {

                    width = size.Height;
                }

                if (Math.Abs(width - ((int)areaPixelPicture)) < minPictureSizeDelta)
                {
                    minPictureSizeDelta = Math.Abs(width - ((int)areaPixelPicture));
                    optimalSize = size;
                }
            }
            return optimalSize;


        }


        /// <summary>
        /// Picks the supported size whose width is nearest the measured width w. It searches sizes
        /// within 0.1 of 4:3 first, then within 0.1 of 16:9, then any size. Ratios use Width/Height
        /// as reported, with no swap for portrait. Example: w 1080 with 1440x1080 and 960x720 picks
        /// 960x720, which is 120 away against 360. A null or empty list yields null.
        /// </summary>
        Android.Hardware.Camera.Size GetOptimalPreviewSize(IList<Android.Hardware.Camera.Size> sizes, int w, int h)
        {
            double ASPECT_TOLERANCE = 0.1;
            double targetRatioFour = 16f / 9f;
            double targetRatioThree = 4.0 / 3.0;
            double minDiff = double.MaxValue;

            if (sizes == null)
            {
                return null;
            }

            Android.Hardware.Camera.Size optimalSize = null;

            // Try to find an size match aspect ratio and size

            var targetWidth = w;
            foreach (var size in sizes)
            {
                double ratio = (double)size.Width / size.Height;
                if (Math.Abs(ratio - targetRatioThree) > ASPECT_TOLERANCE)
                    continue;
                if (Math.Abs(size.Width - targetWidth) < minDiff)
                {
                    optimalSize = size;
                    minDiff = Math.Abs(size.Width - targetWidth);
                }
            }

            // Fall back to the other aspect ratio, then ignore the requirement
            if (optimalSize == null)
            {
                minDiff = double.MaxValue;
                foreach (var size in sizes)
                {
                    double ratio = (double)size.Width / size.Height;
                    if (Math.Abs(ratio - targetRatioFour) > ASPECT_TOLERANCE)
                        continue;
                    if (Math.Abs(size.Width - targetWidth) < minDiff)
                    {
                        optimalSize = size;
                        minDiff = Math.Abs(size.Width - targetWidth);
                    }
                }

                if (optimalSize == null)
                {
                    minDiff = double.MaxValue;
                    foreach (var size in sizes)
                    {
                        if (Math.Abs(size.Width - targetWidth) < minDiff)
                        {
                            optimalSize = size;
                            minDiff = Math.Abs(size.Width - targetWidth);
                        }
                    }
                }
            }

            return optimalSize;
        }

        /// <summary>
        /// Returns the JPEG as Base64. A new completion source is used for each capture.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetLiveSteamingData()
        {
            // Returns an empty string when no camera is previewing.
            if (Preview != null && IsPreviewing)
            {
                // Replaced before TakePicture so PictureTakenTask, which reads the current source,
                // awaits this capture's result.
                completionSource = new System.Threading.Tasks.TaskCompletionSource<string>();
                // Only the fourth argument, the JPEG callback, is this instance, so OnPictureTaken
                // receives compressed data.
                Preview.TakePicture(null, null, null, this);
                return await PictureTakenTask;
            }
            return string.Empty;
        }

        private System.Threading.Tasks.TaskCompletionSource<string> completionSource = new System.Threading.Tasks.TaskCompletionSource<string>();
        /// <summary>
        /// Reads the field on each access, so it returns the task of whichever source is current.
        /// </summary>
        public System.Threading.Tasks.Task<string> PictureTakenTask { get { return completionSource.Task; } }

        /// <summary>
        /// Null data yields an empty string; TrySetResult ignores a second result for the same
        /// source instead of throwing.
        /// </summary>
        public void OnPictureTaken(byte[] data, Android.Hardware.Camera camera)
        {
            string base64String = "";
            if (data != null)
            {
                base64String = Convert.ToBase64String(data);
            }

            // Preview stays stopped after capture and IsPreviewing is cleared, so zoom and capture
            // stop; reopening the camera resumes the preview.
            Preview.StopPreview();
            IsPreviewing = false;
            if (IsFaceDetecting)
            {
                Preview.StopFaceDetection();
                IsFaceDetecting = false;
            }
            completionSource.TrySetResult(base64String);


        }

        /// <summary>
        /// Does not use the frame data.
        /// </summary>
        public void OnPreviewFrame(byte[] data, Android.Hardware.Camera camera)
        {
            var p = Preview;
        }

        /// <summary>
        /// The shutter, autofocus and face detection callbacks have no behaviour here.
        /// </summary>
        public void OnShutter()
        {

        }

        public void OnAutoFocus(bool success, Android.Hardware.Camera camera)
        {

        }

        public void OnFaceDetection(Camera.Face[] faces, Camera camera)
        {

        }

        /// <summary>
        /// Acts only while previewing; a null ratio steps one zoom level, otherwise the step is
        /// that fraction of MaxZoom.
        /// </summary>
        public void ZoomIn(double? ratio)
        {
            if (IsPreviewing)
            {
                if (ratio.HasValue)
                {
                    handleZoom(true, Preview, ratio.Value);
                    return;
                }
                handleZoom(true, Preview);

            }
        }

        public void ZoomOut(double? ratio)
        {
            if (IsPreviewing)
            {
                if (ratio.HasValue)
                {
                    handleZoom(false, Preview, ratio.Value);
                    return;
                }

                handleZoom(false, Preview);

            }
        }

        /// <summary>
        /// Reads the camera parameters, changes them and writes them back; when zoom is unsupported
        /// it only logs an error.
        /// </summary>
        void handleZoom(bool isZoomIn, Android.Hardware.Camera camera)
        {

            if (camera != null)
            {
                var parameters = camera.GetParameters();

                if (parameters.IsZoomSupported)
                {
                    int maxZoom = parameters.MaxZoom;
                    int currentZoom = parameters.Zoom;
                    if (isZoomIn)
                    {
                        currentZoom++;
                    }
                    else
                    {
                        currentZoom--;
                    }
                    // Steps by one zoom level; a step below 0 or past MaxZoom is ignored.
                    if (currentZoom >= 0 && currentZoom <= maxZoom)
                    {
                        parameters.Zoom = currentZoom;
                        camera.SetParameters(parameters);
                    }
                }
                else
                {
                    Android.Util.Log.Error("lv", "zoom not supported");
                }
            }
        }
        /// <summary>
        /// The step is MaxZoom times ratio, truncated. Example: MaxZoom 30 and ratio 0.25 give a
        /// step of 7, so zooming in from 10 sets 17. From 25 the target 32 is out of range, so
        /// nothing changes and it is not clamped to 30.
        /// </summary>
        void handleZoom(bool isZoomIn, Android.Hardware.Camera camera, double ratio)
        {

            if (camera != null)
            {
                var parameters = camera.GetParameters();
                if (parameters.IsZoomSupported)
                {
                    int maxZoom = parameters.MaxZoom;
                    int diff = (int)(maxZoom * ratio);
                    double currentZoom = parameters.Zoom;
                    if (isZoomIn)
                    {
                        currentZoom = currentZoom + diff;
                    }
                    else
                    {
                        currentZoom = currentZoom - diff;
                    }
                    if (currentZoom >= 0 && currentZoom <= maxZoom)
                    {
                        parameters.Zoom = Convert.ToInt32(currentZoom);
                        camera.SetParameters(parameters);
                    }
                }
                else
                {
                    Android.Util.Log.Error("lv", "zoom not supported");
                }
            }
        }
    }
}
