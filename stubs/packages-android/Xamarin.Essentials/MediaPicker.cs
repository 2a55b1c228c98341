// Stands in for Xamarin.Essentials.MediaPicker, MediaPickerOptions, FilePicker and PickOptions (Android
// build of Xamarin.Essentials). The stand-in phone has no camera app or gallery to show: a photo,
// taken or picked, is the picture of the Android stand-in's camera (ANDROID_CAMERA_IMAGE, else its
// small grey JPEG), saved in the app's cache folder as the camera app would; the file picker picks
// the file named by ANDROID_PICK_FILE, else such a picture.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Hardware;

namespace Xamarin.Essentials
{
    public static class MediaPicker
    {
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => TakePictureAsync();

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => TakePictureAsync();

        /// <summary>A picture from the back camera, written to the cache folder.</summary>
        internal static Task<FileResult> TakePictureAsync()
        {
            var done = new TaskCompletionSource<FileResult>();
            var camera = Camera.Open(0);
            camera.TakePicture(null, null, null, new PictureCallback(data =>
            {
                camera.Release();
                try
                {
                    var path = Path.Combine(FileSystem.CacheDirectory, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");
                    File.WriteAllBytes(path, data);
                    done.TrySetResult(new FileResult(path));
                }
                catch (Exception ex)
                {
                    done.TrySetException(ex);
                }
            }));
            return done.Task;
        }

        sealed class PictureCallback : Java.Lang.Object, Camera.IPictureCallback
        {
            readonly Action<byte[]> _taken;

            public PictureCallback(Action<byte[]> taken)
            {
                _taken = taken;
            }

            public void OnPictureTaken(byte[] data, Camera camera) => _taken(data);
        }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var path = Environment.GetEnvironmentVariable("ANDROID_PICK_FILE");
            return string.IsNullOrEmpty(path) ? MediaPicker.TakePictureAsync() : Task.FromResult(new FileResult(path));
        }
    }

    public class PickOptions
    {
    }
}
