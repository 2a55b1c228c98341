// Stands in for Xamarin.Essentials.FileSystem, FileBase, FileResult and ReadOnlyFile (Android build of
// Xamarin.Essentials): the app's folders are the Android stand-in's (under ANDROID_DATA_DIR), a file
// is a path on this machine.
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory => Android.App.Application.Context.CacheDir.AbsolutePath;

        public static string AppDataDirectory => Android.App.Application.Context.FilesDir.AbsolutePath;
    }

    public abstract class FileBase
    {
        internal FileBase(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath)
            : base(fullPath)
        {
        }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath)
            : base(fullPath)
        {
        }
    }
}
