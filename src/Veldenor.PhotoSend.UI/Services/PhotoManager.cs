/*
 * Keeps the last captured stream and rotation in plain auto-properties.
 */
using System.IO;

namespace Veldenor.PhotoSend.UI.Services
{
    public class PhotoManager:IPhotoManager
    {
        public Stream Stream { get; set; }
        public double RotationDegrees { get; set; }
    }
}
