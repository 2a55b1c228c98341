/*
 * Passes each WebView download request to Android's DownloadManager, which saves the file into the
 * app's external Downloads folder and shows a notification once it completes.
 */
using Android.Net;
using Android.OS;
using Android.Webkit;
using System;
using Java.Lang;
namespace MobileTAv4.Droid.Renderers
{
    public class CustomDownloadListener : Java.Lang.Object, IDownloadListener
    {
        public void OnDownloadStart(string url, string userAgent, string contentDisposition, string mimetype, long contentLength)
        {
            var request = new Android.App.DownloadManager.Request(Android.Net.Uri.Parse(url));
            request.AllowScanningByMediaScanner();
            request.SetNotificationVisibility(Android.App.DownloadVisibility.Completed);
            // Every download gets the file name "download", whatever its URL, MIME type or content
            // disposition.
            request.SetDestinationInExternalFilesDir(Xamarin.Forms.Forms.Context, Android.OS.Environment.DirectoryDownloads, "download");
            Android.App.DownloadManager dm = (Android.App.DownloadManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.DownloadService);
            dm.Enqueue(request);
        }
    }
}
