// Stand-in for the phone's Silverlight bitmaps over SkiaSharp: decoding, rendering an Image element
// through a transform into a WriteableBitmap, and the phone's SaveJpeg extension.
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        internal SKBitmap Bitmap { get; set; }

        public int PixelWidth
        {
            get { return Bitmap == null ? 0 : Bitmap.Width; }
        }

        public int PixelHeight
        {
            get { return Bitmap == null ? 0 : Bitmap.Height; }
        }

        /// <summary>
        /// Decodes the picture (JPEG or PNG) read from the stream's current position; the stream
        /// stays open.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            var bytes = new MemoryStream();
            streamSource.CopyTo(bytes);
            SKBitmap decoded = SKBitmap.Decode(bytes.ToArray());
            if (decoded == null)
            {
                throw new Exception("The image could not be decoded.");
            }
            Bitmap = decoded;
        }
    }

    public class BitmapImage : BitmapSource
    {
    }

    public class WriteableBitmap : BitmapSource
    {
        private readonly List<Action<SKCanvas>> _pendingRenders = new List<Action<SKCanvas>>();

        /// <summary>
        /// A bitmap of transparent black pixels.
        /// </summary>
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            Bitmap = new SKBitmap(new SKImageInfo(pixelWidth, pixelHeight, SKColorType.Rgba8888, SKAlphaType.Premul));
            Bitmap.Erase(SKColors.Transparent);
        }

        /// <summary>
        /// A copy of the source's pixels.
        /// </summary>
        public WriteableBitmap(BitmapSource source)
        {
            Bitmap = source.Bitmap.Copy(SKColorType.Rgba8888);
        }

        /// <summary>
        /// Queues drawing the element through the transform onto the current pixels; as on the phone,
        /// the pixels change only when Invalidate is called. Only Image elements have pixels here:
        /// the source is laid out as Silverlight lays out an Image (default Stretch Uniform: scaled to
        /// fit Width x Height keeping its aspect, centred; without a size, its own pixel size) and
        /// the transform maps the element's coordinates to the bitmap's.
        /// </summary>
        public void Render(UIElement element, Transform transform)
        {
            var image = element as Image;
            var source = image == null ? null : image.Source as BitmapSource;
            if (source == null || source.Bitmap == null)
            {
                return;
            }
            SKImage picture = SKImage.FromBitmap(source.Bitmap.Copy());
            float width = double.IsNaN(image.Width) ? picture.Width : (float)image.Width;
            float height = double.IsNaN(image.Height) ? picture.Height : (float)image.Height;
            float scale = Math.Min(width / picture.Width, height / picture.Height);
            float drawnWidth = picture.Width * scale;
            float drawnHeight = picture.Height * scale;
            SKRect target = SKRect.Create((width - drawnWidth) / 2, (height - drawnHeight) / 2, drawnWidth, drawnHeight);
            SKMatrix matrix = transform == null ? SKMatrix.Identity : transform.Matrix;
            _pendingRenders.Add(canvas =>
            {
                canvas.SetMatrix(matrix);
                using (var paint = new SKPaint { IsAntialias = true })
                {
                    canvas.DrawImage(picture, target, new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear), paint);
                }
                picture.Dispose();
            });
        }

        /// <summary>
        /// Draws what Render queued into the pixels.
        /// </summary>
        public void Invalidate()
        {
            using (var canvas = new SKCanvas(Bitmap))
            {
                foreach (Action<SKCanvas> render in _pendingRenders)
                {
                    render(canvas);
                }
            }
            _pendingRenders.Clear();
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Encodes the bitmap as a JPEG of targetWidth x targetHeight (scaled when that differs from
        /// its own size). As on the phone, the orientation argument is not used; transparent pixels
        /// come out black.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            SKBitmap pixels = bitmap.Bitmap;
            if (pixels.Width != targetWidth || pixels.Height != targetHeight)
            {
                pixels = pixels.Resize(new SKImageInfo(targetWidth, targetHeight, SKColorType.Rgba8888, SKAlphaType.Premul),
                    new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
            }
            using (var image = SKImage.FromBitmap(pixels))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                data.SaveTo(targetStream);
            }
        }
    }
}
