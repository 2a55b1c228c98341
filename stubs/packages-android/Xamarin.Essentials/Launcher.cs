// Stands in for Xamarin.Essentials.Launcher and OpenFileRequest (Android build of Xamarin.Essentials):
// a VIEW intent is started on the Android stand-in, which has no other app installed and logs it
// ("START Intent { act=android.intent.action.VIEW dat=... }").
using System;
using System.Threading.Tasks;
using Android.Content;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.OriginalString)));
            return Task.CompletedTask;
        }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null)
                throw new ArgumentNullException(nameof(request));
            var file = new Java.IO.File(request.File.FullPath);
            Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.FromFile(file)));
            return Task.CompletedTask;
        }
    }

    public class OpenFileRequest
    {
        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }

        public ReadOnlyFile File { get; set; }
    }
}
