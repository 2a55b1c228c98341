/*
 * Image helpers built on SkiaSharp that decode an image from base64 text or bytes, redraw it onto
 * a new SKSurface canvas and encode a snapshot of that surface. DrawMapPinStream builds a map pin
 * in two steps: DrawCircleImageToStream first turns the source into a circular PNG, and that PNG
 * is then drawn over a colored disc with a triangular pointer below it. The other methods follow
 * one pattern. They may shrink the image so its longer side fits maxWide, then choose a canvas
 * size and a rotation pivot, draw, and encode the result as JPEG at the requested quality. Each
 * call creates its own bitmaps and surface, so calls share no state.
 */
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using System;
using System.Drawing;
using System.IO;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;
using Size = Xamarin.Forms.Size;

namespace MobileTAv4.Services
{
    public static class Drawing2DServices
    {
        /// <summary>
        /// แปลงรูปสำหรับหมุดแผนที่
        /// </summary>
        /// <param name="sourceBase64"></param>
        /// <returns></returns>
        public static MemoryStream DrawMapPinStream(string sourceBase64, int pinSize = 80, int strokeWidth = 8, string pincolor = "#00a000", bool useScale = false)
        {
            // With useScale, pinSize is converted by Utility.PixelToDp using the display scale;
            // otherwise it is used as given. Every later size comes from pinViewSize by integer
            // division. For example, pinSize 80 gives a border of 4, a square of 84, a pointer of
            // 16 and a total height of 100.
            int pinViewSize = useScale ? Helpers.Utility.PixelToDp(pinSize, App.Display.Scale) : pinSize;
            int pinBorder = pinViewSize / 20;
            // The square that holds the disc is the disc diameter plus one border width. This
            // leaves room for the stroke, which extends half its width past the radius: center 42
            // plus radius 40 plus half of 4 ends at 84.
            int pinBorderSize = pinViewSize + pinBorder;
            int pointHeight = pinBorderSize / 5;
            int pointArrow = pinBorderSize / 5;
            // The bitmap is as wide as the square and taller by the pointer length, so the pointer
            // tip lands on the bottom edge.
            int totalHeight = pinViewSize + pinBorder + pointArrow;
            
            // Only this bitmap's Info is used: its size, platform color type and premultiplied
            // alpha define the surface that is drawn on. The output is read from the surface
            // snapshot.
            var resultBitmap = new SkiaSharp.SKBitmap(pinBorderSize, totalHeight, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

            // Draw the source as circle.
            var sourceImage = SkiaSharp.SKBitmap.Decode(DrawCircleImageToStream(sourceBase64).ToArray());

            var surface = SkiaSharp.SKSurface.Create(resultBitmap.Info);
            var canvasSurface = surface.Canvas;

            // Clear with no color makes every pixel transparent, so the area around the disc and
            // the pointer stays see-through in the PNG.
            canvasSurface.Clear();

            //Border of PinCircle
            var pinCirclePaint = new SkiaSharp.SKPaint { IsAntialias = true, Style = SkiaSharp.SKPaintStyle.StrokeAndFill, Color = SkiaSharp.SKColor.Parse(pincolor), StrokeWidth = pinBorder };
            float pinCenterX = pinBorderSize / 2.0F;
            float pinCenterY = pinBorderSize / 2.0F;
            float pinRadius = pinViewSize / 2.0F;
            // StrokeAndFill paints the full disc in pincolor plus a ring of width pinBorder. With
            // the defaults the disc has center (42, 42) and radius 40. SKColor.Parse throws on a
            // string it cannot parse as a color.
            canvasSurface.DrawCircle(pinCenterX, pinCenterY, pinRadius, pinCirclePaint);

            //Image in PinCircle
            var pinImageInCirclePaint = new SkiaSharp.SKPaint
            {
                IsAntialias = true
            };

            // The circular image is scaled into the rectangle from (pinBorder, pinBorder) to
            // (pinViewSize, pinViewSize). With the defaults that is 4 to 80, a 76-pixel square
            // inside the disc. The image's transparent corners let the disc color show around it
            // as a frame.
            canvasSurface.DrawBitmap(sourceImage, new SkiaSharp.SKRect(pinBorder, pinBorder, pinViewSize, pinViewSize), pinImageInCirclePaint);

            var pinArrowColor = new SkiaSharp.SKPaint
            {
                IsAntialias = true,
                Style = SkiaSharp.SKPaintStyle.Fill,
                Color = SkiaSharp.SKColor.Parse(pincolor)
            };

            // path arrow
            var pinArrowPath = new SkiaSharp.SKPath
            {
                FillType = SkiaSharp.SKPathFillType.EvenOdd
            };

            // correctFixPoint is a quarter of the pointer length (4 with the defaults). It widens
            // the triangle's base and lifts the base up into the disc, so the pointer and the
            // circle overlap.
            var correctFixPoint = pointArrow / 4;
            // With the defaults the triangle runs from (32, 80) to the tip at (42, 100) on the
            // bottom edge, then to (52, 80) and back. The base at y 80 lies inside the disc, whose
            // edge reaches y 84.
            pinArrowPath.MoveTo((pinBorderSize - pointHeight - correctFixPoint) / 2f, pinBorderSize - correctFixPoint);
            // This x uses integer division, so for an odd width it truncates (85 / 2 gives 42),
            // while the two base corners use float halves.
            pinArrowPath.LineTo(pinBorderSize / 2, totalHeight);
            pinArrowPath.LineTo((pinBorderSize + pointHeight + correctFixPoint) / 2f, pinBorderSize - correctFixPoint);
            pinArrowPath.LineTo((pinBorderSize - pointHeight - correctFixPoint) / 2f, pinBorderSize - correctFixPoint);
            pinArrowPath.Close();

            canvasSurface.DrawPath(pinArrowPath, pinArrowColor);

            // The snapshot is encoded as PNG, so the transparency around the pin is kept.
            var snap = surface.Snapshot();
            var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            var stream = new MemoryStream();
            pngData.SaveTo(stream);
            var restreamBase64 = Convert.ToBase64String(stream.ToArray());

            // SaveTo leaves the stream's position at the end of the data. A caller that reads the
            // stream sequentially has to rewind it first; ToArray works without rewinding.
            return stream;
        }

        /// <summary>
        /// ตัดรูปเป็นวงกลม
        /// </summary>
        /// <param name="sourceBase64"></param>
        /// <returns>MemoryStream</returns>
        public static MemoryStream DrawCircleImageToStream(string sourceBase64, bool useScale = false)
        {
            // If sourceBase64 is null or empty, MapPinModel.DefaultPinIcon is decoded instead, so
            // a pin without a picture still gets an icon. Malformed base64 makes
            // Convert.FromBase64String throw a FormatException.
            byte[] decodedByte;
            if (!string.IsNullOrEmpty(sourceBase64))
            {
                decodedByte = Convert.FromBase64String(sourceBase64);
            }
            else
            {
                decodedByte = Convert.FromBase64String(MapPinModel.DefaultPinIcon);
            }
            // Decode returns null for bytes it cannot read as an image, and the Width read below
            // then throws.
            var org = SkiaSharp.SKBitmap.Decode(decodedByte);

            var CrowPinImageWidth = org.Width;
            var CrowPinImageHeight = org.Height;
            // The output is a square whose side is the shorter image side; for example, 400 x 300
            // gives 300.
            var minSize = (CrowPinImageWidth < CrowPinImageHeight ? CrowPinImageWidth : CrowPinImageHeight);
            var resultBitmap = new SkiaSharp.SKBitmap(minSize, minSize, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

            var delta = minSize / 2.0F;
            // x and y center the square crop along the longer axis. For 400 x 300, x = (400 - 300)
            // / 2 = 50 and y = 0, so the source rectangle is (50, 0, 350, 300).
            var x = (CrowPinImageWidth > CrowPinImageHeight ? (CrowPinImageWidth - CrowPinImageHeight) / 2 : 0);
            var y = (CrowPinImageHeight > CrowPinImageWidth ? (CrowPinImageHeight - CrowPinImageWidth) / 2 : 0);

            var surface = SkiaSharp.SKSurface.Create(resultBitmap.Info);
            var canvasSurface = surface.Canvas;

            canvasSurface.Clear();
            // Save before ClipPath and Restore after drawing keep the circular clip limited to
            // this one DrawBitmap call.
            canvasSurface.Save();

            var path = new SkiaSharp.SKPath();
            // The circle's center and radius are both half the side (150 for a 300 square), so it
            // touches all four edges. The clip is antialiased (the last argument is true), and
            // pixels outside it stay transparent from Clear.
            path.AddCircle(delta, delta, delta, SkiaSharp.SKPathDirection.Clockwise);
            canvasSurface.ClipPath(path, SkiaSharp.SKClipOperation.Intersect, true);

            // The centered square is copied 1:1 onto the whole canvas, so the image is only
            // cropped, not scaled.
            canvasSurface.DrawBitmap(org,
                new SkiaSharp.SKRect(x, y, minSize + x, minSize + y),
                new SkiaSharp.SKRect(0, 0, minSize, minSize));
            canvasSurface.Restore();

            // The result is encoded as PNG to keep the transparent corners that DrawMapPinStream
            // depends on to show the disc color.
            var snap = surface.Snapshot();
            var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100);
            var stream = new MemoryStream();
            pngData.SaveTo(stream);
            var restreamBase64 = Convert.ToBase64String(stream.ToArray());

            return stream;
        }

        /// <summary>
        /// หมุนรูปจากข้อมูล Exif
        /// </summary>
        /// <param name="base64img"></param>
        /// <returns>String</returns>
        public static string FixedExifRotationAndResize(string base64img, int? maxWide = null, int quality = 100)
        {
            // Null or empty input returns null instead of an image string. Malformed base64 throws
            // inside Convert.FromBase64String.
            if (string.IsNullOrEmpty(base64img))
            {
                return null;
            }

            var getBase64 = string.Empty;

            using (MemoryStream ImageData = new MemoryStream(Convert.FromBase64String(base64img)))
            {
                var org = SkiaSharp.SKBitmap.Decode(Convert.FromBase64String(base64img));

                SkiaSharp.SKBitmap finalBitmap;
                // maxWide caps the longer side: the scale is maxWide divided by the larger of
                // width and height. For example, 4000 x 3000 with maxWide 1000 gives a scale of
                // 0.25 and a 1000 x 750 bitmap. When the scale is 1 or more, or maxWide is absent,
                // the decoded bitmap is used as is, so images are never enlarged.
                if (maxWide.HasValue)
                {
                    float scale = (org.Width > org.Height) ? (float)maxWide.Value / (float)org.Width : (float)maxWide.Value / (float)org.Height;
                    if (scale < 1)
                    {
                        var newWidth = Convert.ToInt32(org.Width * scale);
                        var newHeight = Convert.ToInt32(org.Height * scale);
                        finalBitmap = new SkiaSharp.SKBitmap(newWidth, newHeight, false);
                        // ScalePixels resamples the original into the smaller bitmap using
                        // high-quality filtering.
                        org.ScalePixels(finalBitmap, SkiaSharp.SKFilterQuality.High);
                    }
                    else
                    {
                        finalBitmap = org;
                    }
                }
                else
                {
                    finalBitmap = org;
                }

                // The orientation comes from the platform's IExifOrientation implementation,
                // resolved through DependencyService. It is read from the original base64 text
                // because the decoded SKBitmap does not apply the orientation.
                var impl = DependencyService.Get<IExifOrientation>();
                var exifOrientation = impl.GetExifOriatation(base64img);
                float rotation = 0;

                var imgWide = finalBitmap.Width;
                var imgHigh = finalBitmap.Height;

                float pivotX = 0;
                float pivotY = 0;

                // Each case sets the output size, a rotation angle and a pivot. The bitmap is
                // drawn with its top-left corner at the pivot and rotated about it, which brings
                // the turned image back inside the canvas. TopLeft, Undefined and any value
                // without its own case keep rotation 0 and draw the image unchanged.
                switch (exifOrientation)
                {
                    case CrossExifOrientation.TopLeft:
                        imgWide = finalBitmap.Width;
                        imgHigh = finalBitmap.Height;
                        break;

                    // For 180 degrees the pivot is the far corner (W, H), and pixel (u, v) lands
                    // at (W - u, H - v).
                    case CrossExifOrientation.BottomRight:
                        imgWide = finalBitmap.Width;
                        imgHigh = finalBitmap.Height;
                        rotation = 180;
                        pivotX = finalBitmap.Width;
                        pivotY = finalBitmap.Height;
                        break;

                    // A 90-degree clockwise turn swaps width and height. With the pivot at (H, 0),
                    // pixel (u, v) lands at (H - v, u), filling a canvas H wide and W high; a 1000
                    // x 750 bitmap becomes 750 x 1000.
                    case CrossExifOrientation.TopRight:
                        imgWide = finalBitmap.Height;
                        imgHigh = finalBitmap.Width;
                        rotation = 90;
                        pivotX = finalBitmap.Height;
                        pivotY = 0;
                        break;

                    // -90 degrees turns the image counterclockwise. With the pivot at (0, W),
                    // pixel (u, v) lands at (v, W - u).
                    case CrossExifOrientation.BottomLeft:
                        imgWide = finalBitmap.Height;
                        imgHigh = finalBitmap.Width;
                        rotation = -90;
                        pivotX = 0;
                        pivotY = finalBitmap.Width;
                        break;

                    case CrossExifOrientation.Undefined:
                    default:
                        break;
                }

                // Only this bitmap's Info is used, to size the drawing surface to the width and
                // height after rotation.
                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                canvasSurface.Clear();
                canvasSurface.Save();
                // The rotation is set before DrawBitmap so that it applies to that draw. Save and
                // Restore around it return the canvas matrix to its earlier state.
                canvasSurface.RotateDegrees(rotation, pivotX, pivotY);
                canvasSurface.DrawBitmap(finalBitmap, pivotX, pivotY);
                canvasSurface.Restore();

                var snap = surface.Snapshot();
                // The snapshot is encoded as JPEG at the given quality, where lower means smaller
                // and lossier, so any transparency is lost. The result is returned as base64.
                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                var stream = new MemoryStream();
                pngData.SaveTo(stream);
                var restreamBase64 = Convert.ToBase64String(stream.ToArray());

                getBase64 = restreamBase64;
            }

            return getBase64;
        }

        /// <summary>
        /// หมุนรูปจากข้อมูล Exif
        /// </summary>
        /// <param name="byteData"></param>
        /// <returns>byte[]</returns>
        public static byte[] FixedExifRotationAndResize(byte[] byteData, int? maxWide = null, int quality = 100)
        {
            // Only null is rejected here; an empty array still goes on to Decode. Otherwise this
            // overload repeats the string version step for step, but reads the orientation from
            // the raw bytes and returns JPEG bytes instead of base64.
            if (byteData == null)
            {
                return null;
            }

            using (MemoryStream ImageData = new MemoryStream(byteData))
            {
                var org = SkiaSharp.SKBitmap.Decode(byteData);

                SkiaSharp.SKBitmap finalBitmap;
                if (maxWide.HasValue)
                {
                    float scale = (org.Width > org.Height) ? (float)maxWide.Value / (float)org.Width : (float)maxWide.Value / (float)org.Height;
                    if (scale < 1)
                    {
                        var newWidth = Convert.ToInt32(org.Width * scale);
                        var newHeight = Convert.ToInt32(org.Height * scale);
                        finalBitmap = new SkiaSharp.SKBitmap(newWidth, newHeight, false);
                        org.ScalePixels(finalBitmap, SkiaSharp.SKFilterQuality.High);
                    }
                    else
                    {
                        finalBitmap = org;
                    }
                }
                else
                {
                    finalBitmap = org;
                }

                var impl = DependencyService.Get<IExifOrientation>();
                // The orientation is read from the original bytes because the decoded or resized
                // SKBitmap holds no EXIF data.
                var exifOrientation = impl.GetExifOriatation(byteData);
                float rotation = 0;

                var imgWide = finalBitmap.Width;
                var imgHigh = finalBitmap.Height;

                float pivotX = 0;
                float pivotY = 0;

                switch (exifOrientation)
                {
                    case CrossExifOrientation.TopLeft:
                        imgWide = finalBitmap.Width;
                        imgHigh = finalBitmap.Height;
                        break;

                    case CrossExifOrientation.BottomRight:
                        imgWide = finalBitmap.Width;
                        imgHigh = finalBitmap.Height;
                        rotation = 180;
                        pivotX = finalBitmap.Width;
                        pivotY = finalBitmap.Height;
                        break;

                    case CrossExifOrientation.TopRight:
                        imgWide = finalBitmap.Height;
                        imgHigh = finalBitmap.Width;
                        rotation = 90;
                        pivotX = finalBitmap.Height;
                        pivotY = 0;
                        break;

                    case CrossExifOrientation.BottomLeft:
                        imgWide = finalBitmap.Height;
                        imgHigh = finalBitmap.Width;
                        rotation = -90;
                        pivotX = 0;
                        pivotY = finalBitmap.Width;
                        break;

                    case CrossExifOrientation.Undefined:
                    default:
                        break;
                }

                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                canvasSurface.Clear();
                canvasSurface.Save();
                canvasSurface.RotateDegrees(rotation, pivotX, pivotY);
                canvasSurface.DrawBitmap(finalBitmap, pivotX, pivotY);
                canvasSurface.Restore();

                var snap = surface.Snapshot();
                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                var stream = new MemoryStream();
                pngData.SaveTo(stream);
                // ToArray returns all the written JPEG bytes, whatever the stream's position.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Rotates a base64 image by a right angle, optionally mirrors it, and returns base64 JPEG.
        /// Null or empty input returns null.
        /// </summary>
        public static string RotationImage(string base64img, float degree, int quality = 100, bool flip = false)
        {
            if (string.IsNullOrEmpty(base64img))
            {
                return null;
            }

            var getBase64 = string.Empty;

            using (MemoryStream ImageData = new MemoryStream(Convert.FromBase64String(base64img)))
            {
                var org = SkiaSharp.SKBitmap.Decode(Convert.FromBase64String(base64img));

                float rotation = 0;

                var imgWide = org.Width;
                var imgHigh = org.Height;

                float pivotX = 0;
                float pivotY = 0;

                // degree must match exactly. 0 and 360 keep the size, while 180, 90 and 270 use
                // the same pivots as the EXIF cases (270 is drawn as -90). Any other value, such
                // as 45 or -90, keeps rotation 0 and the original size.
                if (degree == 0)
                {
                    imgWide = org.Width;
                    imgHigh = org.Height;
                }
                else if (degree == 360)
                {
                    imgWide = org.Width;
                    imgHigh = org.Height;
                }
                else if (degree == 180)
                {
                    imgWide = org.Width;
                    imgHigh = org.Height;
                    rotation = 180;
                    pivotX = org.Width;
                    pivotY = org.Height;
                }
                else if (degree == 90)
                {
                    imgWide = org.Height;
                    imgHigh = org.Width;
                    rotation = 90;
                    pivotX = org.Height;
                    pivotY = 0;
                }
                else if (degree == 270)
                {
                    imgWide = org.Height;
                    imgHigh = org.Width;
                    rotation = -90;
                    pivotX = 0;
                    pivotY = org.Width;
                }

                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                // SKAutoCanvasRestore saves the canvas state when it is created and restores it
                // when disposed, in addition to the explicit Save/Restore pair.
                using (new SkiaSharp.SKAutoCanvasRestore(canvasSurface))
                {
                    canvasSurface.Clear();
                    canvasSurface.Save();
                    canvasSurface.RotateDegrees(rotation, pivotX, pivotY);
                    canvasSurface.DrawBitmap(org, pivotX, pivotY);
                    // For a flip, ResetMatrix and Clear wipe the unmirrored draw.
                    // Translate(imgWide, 0) followed by Scale(-1, 1) maps x to imgWide - x, and
                    // the same rotation is applied inside that mirror. The output is therefore the
                    // rotated image mirrored left to right.
                    if (flip)
                    {
                        canvasSurface.ResetMatrix();
                        canvasSurface.Clear();
                        canvasSurface.Translate(imgWide, 0);
                        canvasSurface.Scale(-1, 1, 0, 0);
                        canvasSurface.RotateDegrees(rotation, pivotX, pivotY);
                        canvasSurface.DrawBitmap(org, pivotX, pivotY);
                    }
                    canvasSurface.Restore();

                    var snap = surface.Snapshot();
                    var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                    var stream = new MemoryStream();
                    pngData.SaveTo(stream);
                    var restreamBase64 = Convert.ToBase64String(stream.ToArray());
                    getBase64 = restreamBase64;
                }
            }

            return getBase64;
        }

        /// <summary>
        /// หมุนรูป
        /// </summary>
        /// <param name="imageData"></param>
        /// <param name="degree"></param>
        /// <returns>byte[]</returns>
        public static byte[] RotationImage(byte[] imageData, float degree, int quality = 100)
        {
            // Uses the same right-angle mapping as the string overload, without the flip option,
            // and returns JPEG bytes; only a null array returns null.
            if (imageData == null)
            {
                return null;
            }

            using (MemoryStream MapImgData = new MemoryStream(imageData))
            {
                var org = SkiaSharp.SKBitmap.Decode(imageData);

                float rotation = 0;

                var imgWide = org.Width;
                var imgHigh = org.Height;

                float pivotX = 0;
                float pivotY = 0;

                if (degree == 0)
                {
                    imgWide = org.Width;
                    imgHigh = org.Height;
                }
                else if (degree == 360)
                {
                    imgWide = org.Width;
                    imgHigh = org.Height;
                }
                else if (degree == 180)
                {
                    imgWide = org.Width;
                    imgHigh = org.Height;
                    rotation = 180;
                    pivotX = org.Width;
                    pivotY = org.Height;
                }
                else if (degree == 90)
                {
                    imgWide = org.Height;
                    imgHigh = org.Width;
                    rotation = 90;
                    pivotX = org.Height;
                    pivotY = 0;
                }
                else if (degree == 270)
                {
                    imgWide = org.Height;
                    imgHigh = org.Width;
                    rotation = -90;
                    pivotX = 0;
                    pivotY = org.Width;
                }

                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                canvasSurface.Clear();
                canvasSurface.Save();
                canvasSurface.RotateDegrees(rotation, pivotX, pivotY);
                canvasSurface.DrawBitmap(org, pivotX, pivotY);
                canvasSurface.Restore();

                var snap = surface.Snapshot();
                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                var stream = new MemoryStream();
                pngData.SaveTo(stream);
                return stream.ToArray();
            }
        }

        #region CropImage

        /// <summary>
        /// ครอปรูป
        /// </summary>
        /// <param name="imageSource"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static byte[] CropImage(byte[] imageSource, int x, int y, int width, int height)
        {
            // Any exception thrown while decoding, drawing or encoding is caught and becomes a
            // null result, so callers get null both for missing input and for input that fails.
            try
            {
                if (imageSource == null)
                {
                    return null;
                }

                using (var ImageData = new MemoryStream(imageSource))
                {
                    using (var org = SkiaSharp.SKBitmap.Decode(ImageData.ToArray()))
                    {
                        // The output is exactly width x height, and the source rectangle (x, y, x
                        // + width, y + height) is copied 1:1. For example, x 10, y 20, width 100,
                        // height 50 reads (10, 20, 110, 70) into a 100 x 50 image.
                        var delta = width;
                        var imageHeight = height;
                        var cropBitmap = new SkiaSharp.SKBitmap(delta, imageHeight, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                        using (var surface = SkiaSharp.SKSurface.Create(cropBitmap.Info))
                        {
                            using (var canvasSurface = surface.Canvas)
                            {
                                canvasSurface.Clear();
                                canvasSurface.DrawBitmap(org, new SkiaSharp.SKRect(x, y, x + width, y + height), new SkiaSharp.SKRect(0, 0, delta, imageHeight));
                                canvasSurface.Restore();

                                var snap = surface.Snapshot();
                                // The crop is encoded as JPEG at a fixed quality of 100, and the
                                // bytes are returned directly.
                                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 100).ToArray();
                                var restreamBase64 = Convert.ToBase64String(pngData);
                                return pngData;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region FlipImage

        /// <summary>
        /// ทำซ้ายเป็นขวา
        /// </summary>
        /// <param name="base64"></param>
        /// <param name="quality"></param>
        /// <returns>String</returns>
        public static string FlipImage(string base64, int quality = 100)
        {
            // Null or empty input is returned unchanged: null stays null and an empty string stays
            // empty. Otherwise the decoded bytes go through the byte overload and come back as
            // base64.
            if (string.IsNullOrEmpty(base64))
            {
                return base64;
            }

            return Convert.ToBase64String(FlipImage(Convert.FromBase64String(base64), quality));
        }

        /// <summary>
        /// ทำซ้ายเป็นขวา
        /// </summary>
        /// <param name="imageData"></param>
        /// <param name="quality"></param>
        /// <returns>byte[]</returns>
        public static byte[] FlipImage(byte[] imageData, int quality = 100)
        {
            // Only a null array returns null.
            if (imageData == null)
            {
                return null;
            }

            using (MemoryStream ImageData = new MemoryStream(imageData))
            {
                var org = SkiaSharp.SKBitmap.Decode(imageData);

                var imgWide = org.Width;
                var imgHigh = org.Height;

                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                canvasSurface.Clear();
                canvasSurface.Save();
                // Scale(-1, 1) about the center (W/2, H/2) maps x to W - x and leaves y unchanged.
                // Drawing at (0, 0) therefore fills the same W x H canvas mirrored left to right;
                // with W 400, the pixel at x 10 lands at 390.
                canvasSurface.Scale(-1f, 1f, imgWide / 2f, imgHigh / 2f);
                canvasSurface.DrawBitmap(org, 0f, 0f);
                canvasSurface.Restore();

                var snap = surface.Snapshot();
                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                var stream = new MemoryStream();
                pngData.SaveTo(stream);
                return stream.ToArray();
            }
        }

        #endregion

        #region การบีบอัด

        /// <summary>
        /// ย่อรูป
        /// </summary>
        /// <param name="base64img"></param>
        /// <returns>String</returns>
        public static string CompressImage(string base64img, int quality = 100, int? maxWide = null)
        {
            // Null or empty input returns null. The image is decoded directly from the stream.
            if (string.IsNullOrEmpty(base64img))
            {
                return null;
            }
            var getBase64 = string.Empty;

            using (MemoryStream ImageData = new MemoryStream(Convert.FromBase64String(base64img)))
            {
                var org = SkiaSharp.SKBitmap.Decode(ImageData);

                SkiaSharp.SKBitmap finalBitmap;
                // Uses the same shrink rule as FixedExifRotationAndResize. For example, 3000 x
                // 4000 with maxWide 800 gives a scale of 800 / 4000 = 0.2 and a 600 x 800 bitmap;
                // nothing changes when the longer side already fits. No EXIF rotation is applied
                // here.
                if (maxWide.HasValue)
                {
                    float scale = (org.Width > org.Height) ? (float)maxWide.Value / (float)org.Width : (float)maxWide.Value / (float)org.Height;
                    if (scale < 1)
                    {
                        var newWidth = Convert.ToInt32(org.Width * scale);
                        var newHeight = Convert.ToInt32(org.Height * scale);
                        finalBitmap = new SkiaSharp.SKBitmap(newWidth, newHeight, false);
                        org.ScalePixels(finalBitmap, SkiaSharp.SKFilterQuality.High);
                    }
                    else
                    {
                        finalBitmap = org;
                    }
                }
                else
                {
                    finalBitmap = org;
                }

                var imgWide = finalBitmap.Width;
                var imgHigh = finalBitmap.Height;
                float pivotX = 0;
                float pivotY = 0;

                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                canvasSurface.Clear();
                canvasSurface.Save();
                // The bitmap is drawn at the origin, with no transform, onto a canvas of the same
                // size. The only changes are the optional shrink and the JPEG re-encode at the
                // given quality.
                canvasSurface.DrawBitmap(finalBitmap, pivotX, pivotY);
                canvasSurface.Restore();

                var snap = surface.Snapshot();
                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                var stream = new MemoryStream();
                pngData.SaveTo(stream);

                getBase64 = Convert.ToBase64String(stream.ToArray());
            }

            return getBase64;
        }

        /// <summary>
        /// ย่อรูป
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns>byte[]</returns>
        public static byte[] CompressImageAsBytes(byte[] bytes, out Size size, int quality = 100, int? maxWide = null)
        {
            // size is set first so the out parameter is assigned on the early return, where it
            // stays an empty Size. Unlike CompressImage, this overload also rejects an empty
            // array.
            size = new Size();
            if (bytes==null || bytes.Length == 0)
            {
                    return null;
            }

            using (MemoryStream ImageData = new MemoryStream(bytes))
            {
                var org = SkiaSharp.SKBitmap.Decode(ImageData);

                SkiaSharp.SKBitmap finalBitmap;
                if (maxWide.HasValue)
                {
                    float scale = (org.Width > org.Height) ? (float)maxWide.Value / (float)org.Width : (float)maxWide.Value / (float)org.Height;
                    if (scale < 1)
                    {
                        var newWidth = Convert.ToInt32(org.Width * scale);
                        var newHeight = Convert.ToInt32(org.Height * scale);
                        finalBitmap = new SkiaSharp.SKBitmap(newWidth, newHeight, false);
                        org.ScalePixels(finalBitmap, SkiaSharp.SKFilterQuality.High);
                    }
                    else
                    {
                        finalBitmap = org;
                    }
                }
                else
                {
                    finalBitmap = org;
                }

                var imgWide = finalBitmap.Width;
                var imgHigh = finalBitmap.Height;

                // size reports the dimensions after shrinking, for example 600 x 800 for a 3000 x
                // 4000 source with maxWide 800.
                size = new Size(imgWide, imgHigh);

                float pivotX = 0;
                float pivotY = 0;

                var resizedBitmap = new SkiaSharp.SKBitmap(imgWide, imgHigh, SkiaSharp.SKImageInfo.PlatformColorType, SkiaSharp.SKAlphaType.Premul);

                var surface = SkiaSharp.SKSurface.Create(resizedBitmap.Info);
                var canvasSurface = surface.Canvas;

                canvasSurface.Clear();
                canvasSurface.Save();
                canvasSurface.DrawBitmap(finalBitmap, pivotX, pivotY);
                canvasSurface.Restore();

                var snap = surface.Snapshot();
                var pngData = snap.Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, quality);
                var stream = new MemoryStream();
                pngData.SaveTo(stream);

                // Returns raw JPEG bytes rather than base64.
                return stream.ToArray();
            }
        }

        #endregion
    }
}
