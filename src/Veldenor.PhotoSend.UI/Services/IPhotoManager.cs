/*
 * Carries a captured image stream and its rotation from capture to sending.
 */
using System.IO;

namespace Veldenor.PhotoSend.UI.Services
{
    public interface IPhotoManager
    {
        Stream Stream { get; set; }
        double RotationDegrees { get; set; }
    }
}
