// Stands in for Android.Hardware.Camera (the legacy camera API) and Android.Hardware.Camera2's
// capture callback, as 003's LiveCamera calls them. Camera 0 faces back, camera 1 faces front; a
// picture is the JPEG file named by ANDROID_CAMERA_IMAGE, else a small grey JPEG.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public sealed class Camera : Java.Lang.Object
    {
        readonly int _id;
        Parameters _parameters = new Parameters();
        bool _released;

        Camera(int id)
        {
            _id = id;
        }

        public static Camera Open(int cameraId)
        {
            // An id of 0 or 1 can be opened again and again here, whereas Android throws
            // RuntimeException when that camera is already open.
            if (cameraId < 0 || cameraId > 1)
                throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            return new Camera(cameraId);
        }

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Facing = cameraId == 1 ? CameraFacing.Front : CameraFacing.Back;
            cameraInfo.Orientation = cameraId == 1 ? 270 : 90;
        }

        public Parameters GetParameters() => _parameters.Copy();

        /// <summary>
        /// No value is checked, unlike Android, which throws RuntimeException when a size or mode
        /// is not supported.
        /// </summary>
        public void SetParameters(Parameters parameters) => _parameters = parameters.Copy();

        public void SetPreviewDisplay(ISurfaceHolder holder)
        {
        }

        public void SetDisplayOrientation(int degrees)
        {
        }

        public void StartPreview()
        {
        }

        public void StopPreview()
        {
        }

        public void StopFaceDetection()
        {
        }

        public void CancelAutoFocus()
        {
        }

        /// <summary>
        /// Only TakePicture checks this flag; Android throws RuntimeException from any method
        /// called after Release.
        /// </summary>
        public void Release() => _released = true;

        /// <summary>The JPEG callback gets the picture on the main thread, after the current work.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback postview, IPictureCallback jpeg)
        {
            if (_released)
                throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called");
            // Only the shutter and JPEG callbacks run, whereas Android also calls the raw and
            // postview callbacks, with null data when that image is not available.
            new Handler(Looper.MainLooper).Post(() =>
            {
                shutter?.OnShutter();
                jpeg?.OnPictureTaken(Picture(), this);
            });
        }

        static byte[] Picture()
        {
            var path = global::System.Environment.GetEnvironmentVariable("ANDROID_CAMERA_IMAGE");
            return string.IsNullOrEmpty(path) ? Convert.FromBase64String(GreyJpeg) : File.ReadAllBytes(path);
        }

        const string GreyJpeg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAA0JCgsKCA0LCgsODg0PEyAVExISEyccHhcgLikxMC4pLSwzOko+MzZGNywtQFdBRkxOUlNSMj5aYVpQYEpRUk//wAALCAAQABABAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8AAP/Z";

        public sealed class Size : Java.Lang.Object
        {
            public Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public sealed class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public sealed class Face : Java.Lang.Object
        {
        }

        public sealed class Parameters : Java.Lang.Object
        {
            public IList<Size> SupportedPreviewSizes { get; private set; } = new List<Size> { new Size(1920, 1080), new Size(1280, 720), new Size(1440, 1080), new Size(640, 480) };
            public IList<Size> SupportedPictureSizes { get; private set; } = new List<Size> { new Size(4000, 3000), new Size(1920, 1080), new Size(1280, 960), new Size(640, 480) };
            public IList<string> SupportedFocusModes { get; private set; } = new List<string> { "auto", "continuous-picture", "fixed" };
            public IList<string> SupportedWhiteBalance { get; private set; } = new List<string> { "auto", "daylight" };
            public ImageFormatType PictureFormat { get; set; } = ImageFormatType.Jpeg;
            public int JpegQuality { get; set; } = 90;
            public string FocusMode { get; set; } = "auto";
            public string WhiteBalance { get; set; } = "auto";
            public bool AutoWhiteBalanceLock { get; set; }
            public bool IsZoomSupported => true;
            public int MaxZoom => 30;
            public int Zoom { get; set; }
            public Size PreviewSize { get; private set; }
            public Size PictureSize { get; private set; }
            public int Rotation { get; private set; }

            public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);

            public void SetPictureSize(int width, int height) => PictureSize = new Size(width, height);

            public void SetRotation(int rotation) => Rotation = rotation;

            internal Parameters Copy() => (Parameters)MemberwiseClone();
        }

        public interface IPictureCallback
        {
            void OnPictureTaken(byte[] data, Camera camera);
        }

        public interface IPreviewCallback
        {
            void OnPreviewFrame(byte[] data, Camera camera);
        }

        public interface IShutterCallback
        {
            void OnShutter();
        }

        public interface IAutoFocusCallback
        {
            void OnAutoFocus(bool success, Camera camera);
        }

        public interface IFaceDetectionListener
        {
            void OnFaceDetection(Face[] faces, Camera camera);
        }
    }
}

namespace Android.Hardware.Camera2
{
    public class CameraCaptureSession : Java.Lang.Object
    {
        public abstract class CaptureCallback : Java.Lang.Object
        {
            public virtual void OnCaptureCompleted(CameraCaptureSession session, CaptureRequest request, TotalCaptureResult result)
            {
            }
        }
    }

    public class CaptureRequest : Java.Lang.Object
    {
    }

    public class TotalCaptureResult : Java.Lang.Object
    {
    }
}
