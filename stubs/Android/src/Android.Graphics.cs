// Stands in for Android.Graphics, Android.Graphics.Drawables and Android.Animation of Mono.Android as
// 003 calls them: Color, Rect, RectF, Paint, Path, Bitmap (pixels in memory), BitmapFactory (decodes a
// JPEG/PNG with SkiaSharp), Canvas (draws nothing),
// Typeface, drawables, the state-list
// animator and ObjectAnimator (which sets the animated property to its end value).
using System;
using System.Globalization;
using System.Reflection;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0);
        public static Color Gray => new Color(0x80, 0x80, 0x80);
        public static Color White => new Color(255, 255, 255);

        /// <summary>Parses #RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // Only the hex forms are read here; Android's Color.parseColor also accepts names such
            // as "red" or "gray", which throw in this stub.
            if (colorString == null || colorString.Length < 7 || colorString[0] != '#')
                throw new ArgumentException("Unknown color", nameof(colorString));
            var value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (colorString.Length == 7)
                value |= 0xFF000000;
            else if (colorString.Length != 9)
                throw new ArgumentException("Unknown color", nameof(colorString));
            return new Color(unchecked((int)value));
        }

        public int ToArgb() => _argb;

        public static implicit operator int(Color color) => color._argb;

        public override string ToString() => "#" + _argb.ToString("X8");
    }

    public class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    public enum Format
    {
        Unknown = 0,
        Rgba8888 = 1,
    }

    public enum ImageFormatType
    {
        Unknown = 0,
        Nv21 = 17,
        Jpeg = 256,
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public int Alpha { get; set; } = 255;
        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }

        /// <summary>
        /// The style is dropped and cannot be read back, unlike Android's Paint, which keeps it.
        /// </summary>
        public void SetStyle(Style style)
        {
        }

        public enum Style
        {
            Fill = 0,
            Stroke = 1,
        }
    }

    public enum PathFillType
    {
        Winding = 0,
        EvenOdd = 1,
    }

    /// <summary>The shapes a path is made of (nothing is drawn).</summary>
    public class Path : Java.Lang.Object
    {
        public PathFillType FillType { get; set; }

        /// <summary>
        /// The shape is not stored by AddRect or AddOval here, so the path stays empty, unlike
        /// Android, where both add the shape to the path.
        /// </summary>
        public void AddRect(RectF rect, Direction dir)
        {
        }

        public void AddOval(RectF oval, Direction dir)
        {
        }

        public enum Direction
        {
            Cw = 0,
            Ccw = 1,
        }
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        readonly int[] _pixels;

        Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            HasAlpha = config == Config.Argb8888;
            _pixels = new int[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        public bool HasAlpha { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, config);

        internal static Bitmap FromSkia(SkiaSharp.SKBitmap decoded)
        {
            var bitmap = new Bitmap(decoded.Width, decoded.Height, Config.Argb8888);
            var colors = decoded.Pixels;
            for (var i = 0; i < colors.Length; i++)
                bitmap._pixels[i] = (colors[i].Alpha << 24) | (colors[i].Red << 16) | (colors[i].Green << 8) | colors[i].Blue;
            return bitmap;
        }

        /// <summary>
        /// isMutable is ignored and the pixels are copied unchanged whatever config is asked for,
        /// whereas Android converts them, for instance dropping alpha for Rgb565.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable)
        {
            var copy = new Bitmap(Width, Height, config);
            Array.Copy(_pixels, copy._pixels, _pixels.Length);
            return copy;
        }

        /// <summary>The stand-in has no image encoder.</summary>
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream)
            => throw new NotSupportedException("The stand-in device cannot encode a bitmap.");

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Jpeg { get; } = new CompressFormat();
            public static CompressFormat Png { get; } = new CompressFormat();
        }

        /// <summary>
        /// No bounds are checked: a region running past the right edge silently reads on into the
        /// next row, where Android throws IllegalArgumentException.
        /// </summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
                Array.Copy(_pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
        }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
            public static Config Rgb565 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Decodes a JPEG or PNG into ARGB pixels; null when the bytes are no image.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            using (var codec = SkiaSharp.SKCodec.Create(new System.IO.MemoryStream(data, offset, length)))
            {
                if (codec == null)
                    return null;
                var info = codec.Info.WithColorType(SkiaSharp.SKColorType.Bgra8888).WithAlphaType(SkiaSharp.SKAlphaType.Unpremul);
                using (var decoded = SkiaSharp.SKBitmap.Decode(codec, info))
                    return decoded == null ? null : Bitmap.FromSkia(decoded);
            }
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }
        public int Height { get; }

        public void DrawPath(Path path, Paint paint)
        {
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable of the app's resources: an icon-sized image.</summary>
    public class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => 192;
        public virtual int IntrinsicHeight => 192;

        public void SetBounds(int left, int top, int right, int bottom)
        {
        }

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
        public override int IntrinsicWidth => -1;
        public override int IntrinsicHeight => -1;
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object
    {
    }

    public sealed class ObjectAnimator : Java.Lang.Object
    {
        object _target;
        string _propertyName;
        float[] _values;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
            => new ObjectAnimator { _target = target, _propertyName = propertyName, _values = values };

        /// <summary>
        /// The duration is ignored, as Start sets the end value at once instead of animating over
        /// this time as Android does.
        /// </summary>
        public ObjectAnimator SetDuration(long duration) => this;

        /// <summary>Nothing is drawn, so the property takes its end value at once.</summary>
        public void Start()
        {
            var property = _target.GetType().GetProperty(_propertyName, BindingFlags.Public | BindingFlags.Instance);
            property?.SetValue(_target, _values[_values.Length - 1]);
        }
    }
}
