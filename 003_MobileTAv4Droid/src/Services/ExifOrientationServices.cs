/*
 * Works out how a JPEG image is rotated. The image bytes are written to a fixed file in the app
 * data folder, and Android's ExifInterface reads the orientation tag from that path. One overload
 * takes Base64 text and the other raw bytes; both map the tag to the shared CrossExifOrientation
 * values the same way. Both overloads reuse one file name, so each call overwrites the image saved
 * by the previous call.
 */
using System;
using System.IO;
using MobileTAv4.Services;
using Android.Media;
using Android.Net;
using Android.Provider;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.ExifOrientationServices))]
namespace MobileTAv4.Droid.Services
{
    public class ExifOrientationServices : MobileTAv4.Services.IExifOrientation
    {
        public CrossExifOrientation GetExifOriatation(string base64)
        {
            // Decoding runs outside the try, so invalid Base64 throws FormatException to the
            // caller instead of returning Unknown.
            var imgbyte = Convert.FromBase64String(base64);
            try
            {
                using (var stream = new MemoryStream())
                {
                    var part = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    var complet = Path.Combine(part, "CACHE_IMG" + ".jpg");
                    using (var fileStream = new FileStream(complet, FileMode.Create, FileAccess.Write))
                    {
                        stream.Read(imgbyte, 0, Convert.ToInt16(stream.Length));
                        fileStream.Write(imgbyte, 0, imgbyte.Length);
                        stream.Close();
                        var exif = new ExifInterface(complet);
                        // EXIF orientation 1 is upright, 6 needs a 90° clockwise turn, 3 is upside
                        // down and 8 needs 270°. The mirrored values 2, 4, 5 and 7, and a missing
                        // tag (read as the default 0), give Unknown.
                        switch (exif.GetAttributeInt(ExifInterface.TagOrientation, 0))
                        {
                            case 1:
                                return CrossExifOrientation.ExifOrientation0;
                            case 6:
                                return CrossExifOrientation.ExifOrientation90;
                            case 3:
                                return CrossExifOrientation.ExifOrientation180;
                            case 8:
                                return CrossExifOrientation.ExifOrientation270;
                            default:
                                return CrossExifOrientation.ExifOrientationUnknown;
                        }
                    }
                }
            }
            catch
            {
                // File and EXIF read failures give Unknown instead of throwing.
                return CrossExifOrientation.ExifOrientationUnknown;
            }
        }

        /// <summary>
        /// Same steps as the Base64 overload, on bytes the caller already holds; a null array
        /// throws inside the try and gives Unknown.
        /// </summary>
        public CrossExifOrientation GetExifOriatation(byte[] data)
        {
            try
            {
                using (var stream = new MemoryStream())
                {
                    var part = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    var complet = Path.Combine(part, "CACHE_IMG" + ".jpg");
                    using (var fileStream = new FileStream(complet, FileMode.Create, FileAccess.Write))
                    {
                        stream.Read(data, 0, Convert.ToInt16(stream.Length));
                        fileStream.Write(data, 0, data.Length);
                        stream.Close();
                        var exif = new ExifInterface(complet);
                        switch (exif.GetAttributeInt(ExifInterface.TagOrientation, 0))
                        {
                            case 1:
                                return CrossExifOrientation.ExifOrientation0;
                            case 6:
                                return CrossExifOrientation.ExifOrientation90;
                            case 3:
                                return CrossExifOrientation.ExifOrientation180;
                            case 8:
                                return CrossExifOrientation.ExifOrientation270;
                            default:
                                return CrossExifOrientation.ExifOrientationUnknown;
                        }
                    }
                }
            }
            catch
            {
                return CrossExifOrientation.ExifOrientationUnknown;
            }
        }
    }
}
