using System.Collections.Generic;

using Luxand;

namespace MobileTAv4.CustomCamera
{
    public enum CameraCaptureMode
    {
        Default,
        Photo,
        Video
    }

    public enum CameraFlashMode
    {
        Off,
        On,
        Auto,
        Torch
    }

    /// <summary>
    /// A photo taken by the camera: the encoded image and the rotation, in degrees, that the
    /// camera reports for it.
    /// </summary>
    public class MediaCapturedEventArgs
    {
        public byte[] ImageData { get; set; }
        public double Rotation { get; set; }
    }

    /// <summary>
    /// One camera frame: its raw data and size, and the platform's own image object.
    /// </summary>
    public class ImageData
    {
        public byte[] Data { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public object NativeImageObject { get; set; }
    }

    /// <summary>
    /// The faces found in one frame.
    /// </summary>
    public class FaceDetectResultArgs
    {
        public int FaceCount { get; set; }
        public IEnumerable<FaceDetectData> FaceDatas { get; set; }
        public ImageData ImageData { get; set; }
    }
}
