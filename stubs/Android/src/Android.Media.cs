// Stands in for Android.Media of Mono.Android as 003 calls it: MediaPlayer (nothing is heard; playing
// is logged) and ExifInterface (reads the orientation tag of a JPEG file's EXIF block).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        string _source;

        public event EventHandler Prepared;

        public Task SetDataSourceAsync(Java.IO.FileDescriptor fd, long offset, long length)
        {
            if (!File.Exists(fd.Path))
                throw new Java.IO.FileNotFoundException(fd.Path);
            _source = fd.Path;
            return Task.CompletedTask;
        }

        public void Prepare()
        {
            if (_source == null)
                throw new InvalidOperationException("prepare called in state Idle");
            Prepared?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only logs the file name here; the real MediaPlayer plays the audio.
        /// </summary>
        public void Start() => Android.Util.Log.Info("MediaPlayer", "start " + Path.GetFileName(_source));

        public void Release() => _source = null;
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int? _orientation;

        public ExifInterface(string filename)
        {
            _orientation = ReadOrientation(File.ReadAllBytes(filename));
        }

        /// <summary>
        /// Only the orientation tag is read here, and any other tag gives defaultValue; the real
        /// ExifInterface reads many tags.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue)
            => tag == TagOrientation && _orientation.HasValue ? _orientation.Value : defaultValue;

        /// <summary>Tag 0x0112 of IFD0 in the APP1 "Exif" segment, or null.</summary>
        static int? ReadOrientation(byte[] jpeg)
        {
            if (jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
                return null;
            var pos = 2;
            while (pos + 4 <= jpeg.Length && jpeg[pos] == 0xFF)
            {
                var marker = jpeg[pos + 1];
                var length = (jpeg[pos + 2] << 8) | jpeg[pos + 3];
                if (marker == 0xE1 && pos + 10 <= jpeg.Length && jpeg[pos + 4] == 'E' && jpeg[pos + 5] == 'x' && jpeg[pos + 6] == 'i' && jpeg[pos + 7] == 'f')
                {
                    var tiff = pos + 10;
                    var little = jpeg[tiff] == 'I';
                    int U16(int at) => little ? jpeg[at] | (jpeg[at + 1] << 8) : (jpeg[at] << 8) | jpeg[at + 1];
                    int U32(int at) => little ? U16(at) | (U16(at + 2) << 16) : (U16(at) << 16) | U16(at + 2);
                    var ifd = tiff + U32(tiff + 4);
                    var count = U16(ifd);
                    for (var i = 0; i < count; i++)
                    {
                        var entry = ifd + 2 + i * 12;
                        if (entry + 12 > jpeg.Length)
                            break;
                        if (U16(entry) == 0x0112)
                            return U16(entry + 8);
                    }
                    return null;
                }
                if (marker == 0xDA)
                    break;
                pos += 2 + length;
            }
            return null;
        }
    }
}
