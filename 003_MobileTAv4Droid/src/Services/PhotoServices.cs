/*
 * Saves JPEG bytes into a Cloud-TA subfolder of the shared Pictures directory. It then asks the
 * media scanner to index the file so that it appears in the gallery. It returns true on success
 * and false if any step throws.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Media;
using Java.IO;
using Android.Runtime;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.PhotoServices))]
namespace MobileTAv4.Droid.Services
{
	public class PhotoServices : MobileTAv4.Services.IPhotoServices
	{
		private Context CurrentContext
		{
			get => CrossCurrentActivity.Current.Activity;
		}

		async public Task<bool> SavePhotoAsync(byte[] data, string folder, string filename)
		{
			try
			{				
				var publicPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).AbsolutePath;
				// For folder "Jobs" and filename "a1" the file becomes
				// Pictures/Cloud-TA/Jobs/a1.jpg; CreateDirectory does nothing when the folder
				// already exists, and WriteAllBytes replaces an existing file.
				var dirPath = System.IO.Path.Combine(System.IO.Path.Combine(publicPath, "Cloud-TA"), folder);
				
				Directory.CreateDirectory(dirPath);

				var jpegFilename = System.IO.Path.Combine(dirPath, string.Format("{0}.jpg", filename));
				System.IO.File.WriteAllBytes(jpegFilename, data);

				var galleryIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
				galleryIntent.SetData(Android.Net.Uri.FromFile(new Java.IO.File(jpegFilename)));
				// Needs a current activity; a null one throws here, after the file is already
				// written, and the method returns false.
				this.CurrentContext.SendBroadcast(galleryIntent);

				return true;
			}
			catch (Exception exp)
			{
				return false;
			}
		}
	}
}
