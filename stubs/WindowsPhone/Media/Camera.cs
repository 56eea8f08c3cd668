// Stand-in for the phone's camera (Microsoft.Devices): it captures the picture file the host was
// given (PhoneHost.CameraPicture), or a generated 640x480 picture, and the shutter key is a host command.
using System;
using System.IO;
using SkiaSharp;
using WindowsPhone.Host;

namespace Microsoft.Devices
{
    public class ContentReadyEventArgs : EventArgs
    {
        public ContentReadyEventArgs(Stream imageStream)
        {
            ImageStream = imageStream;
        }

        public Stream ImageStream { get; private set; }
    }

    public class PhotoCamera : IDisposable
    {
        private bool _disposed;

        public event EventHandler<ContentReadyEventArgs> CaptureImageAvailable;

        /// <summary>
        /// The sensor's angle in degrees, as the host was given it.
        /// </summary>
        public double Orientation
        {
            get { return PhoneHost.CameraOrientation; }
        }

        /// <summary>
        /// Takes the picture and raises CaptureImageAvailable with it as a JPEG stream.
        /// </summary>
        public void CaptureImage()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("PhotoCamera");
            }
            byte[] jpeg = PhoneHost.CameraPicture != null ? File.ReadAllBytes(PhoneHost.CameraPicture) : GeneratePicture();
            if (CaptureImageAvailable != null)
            {
                CaptureImageAvailable(this, new ContentReadyEventArgs(new MemoryStream(jpeg)));
            }
        }

        /// <summary>
        /// Releases the device camera; a released camera captures no more.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>
        /// A plain 640x480 scene: grey-blue with a dark square in its top-left corner.
        /// </summary>
        private static byte[] GeneratePicture()
        {
            using (var bitmap = new SKBitmap(640, 480))
            {
                using (var canvas = new SKCanvas(bitmap))
                using (var paint = new SKPaint { Color = new SKColor(40, 40, 40) })
                {
                    canvas.Clear(new SKColor(120, 150, 180));
                    canvas.DrawRect(0, 0, 120, 120, paint);
                }
                using (var image = SKImage.FromBitmap(bitmap))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                {
                    return data.ToArray();
                }
            }
        }
    }

    public static class CameraButtons
    {
        public static event EventHandler ShutterKeyPressed;

        /// <summary>
        /// What pressing the phone's shutter key does; the host's shutter command calls it.
        /// </summary>
        public static void PressShutterKey()
        {
            if (ShutterKeyPressed != null)
            {
                ShutterKeyPressed(null, EventArgs.Empty);
            }
        }
    }
}
