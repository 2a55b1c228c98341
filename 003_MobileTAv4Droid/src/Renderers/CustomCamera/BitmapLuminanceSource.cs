/*
 * Turns an Android bitmap into ZXing luminance data. The pixels are read as packed ints and copied
 * byte for byte into a buffer. The base class then computes luminance, reading the buffer as
 * RGBA32 if the bitmap has alpha and as RGB32 if not. Derived sources come back through the
 * protected constructor.
 */
using System;
using Android.Graphics;
using ZXing;

namespace MobileTAv4.Droid.Renderers.CustomCamera
{
    public class BitmapLuminanceSource : RGBLuminanceSource
    {
        public BitmapLuminanceSource(Bitmap bitmap)
          : base(bitmap.Width, bitmap.Height)
        {
            int[] intPixels = new int[bitmap.Width * bitmap.Height];
            bitmap.GetPixels(intPixels, 0, bitmap.Width, 0, 0, bitmap.Width, bitmap.Height);
            // Each int pixel takes four bytes, and BlockCopy copies raw memory, so byte order
            // follows the platform.
            byte[] bytePixels = new byte[intPixels.Length * 4];
            Buffer.BlockCopy(intPixels, 0, bytePixels, 0, bytePixels.Length);

            if (bitmap.HasAlpha)
                CalculateLuminance(bytePixels, BitmapFormat.RGBA32);
            else
                CalculateLuminance(bytePixels, BitmapFormat.RGB32);
        }

        protected BitmapLuminanceSource(int width, int height)
          : base(width, height) { }

        protected override LuminanceSource CreateLuminanceSource(byte[] newLuminances, int width, int height)
        {
            var source = new BitmapLuminanceSource(width, height);
            // The derived source uses the given luminance array as it is instead of recalculating
            // it from pixels.
            source.luminances = newLuminances;
            return source;
        }
    }
}
