using System.IO;
using Android.Graphics;
using MobileTAv4.CustomCamera;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.NativeImageServices))]
namespace MobileTAv4.Droid.Services
{
    /// <summary>
    /// A camera frame's native image on Android is a Bitmap.
    /// </summary>
    public class NativeImageServices : Luxand.INativeImage
    {
        /// <summary>
        /// A copy that later frames cannot change: its own pixel bytes and its own bitmap.
        /// </summary>
        public ImageData Clone(ImageData imageData)
        {
            return new ImageData
            {
                Data = (byte[])imageData.Data?.Clone(),
                Width = imageData.Width,
                Height = imageData.Height,
                NativeImageObject = (imageData.NativeImageObject as Bitmap)?.Copy(Bitmap.Config.Argb8888, false),
            };
        }

        public byte[] NativeImageObjectToJpegDatas(object nativeImageObject)
        {
            using (var stream = new MemoryStream())
            {
                ((Bitmap)nativeImageObject).Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                return stream.ToArray();
            }
        }
    }
}
