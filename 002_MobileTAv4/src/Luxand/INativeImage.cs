using MobileTAv4.CustomCamera;

namespace Luxand
{
    /// <summary>
    /// Platform image work for camera frames: copying a frame and encoding its native image as
    /// JPEG.
    /// </summary>
    public interface INativeImage
    {
        ImageData Clone(ImageData imageData);
        byte[] NativeImageObjectToJpegDatas(object nativeImageObject);
    }
}
