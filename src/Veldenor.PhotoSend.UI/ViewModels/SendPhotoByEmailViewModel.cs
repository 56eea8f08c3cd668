/*
 * Builds an email with the captured photo attached. On initialization it loads the saved settings
 * to prefill the recipient, takes the stream and rotation from the shared photo manager, decodes
 * and rotates the image, and encodes the result as a JPEG attachment. On send it saves the
 * recipient back, so the next email starts with it. If the manager holds no stream, no image or
 * attachment is set and only the text fields are filled.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Services;
using Veldenor.PhotoSend.UI.Model;
using Veldenor.PhotoSend.UI.Services;
using System.Threading;
using System.Threading.Tasks;

namespace Veldenor.PhotoSend.UI.ViewModels
{
    public class SendPhotoByEmailViewModel:SendEmailViewModel
    {
        private readonly IPhotoManager _photoManager;
        private readonly ISettingsProvider<PhotoSendSettings> _settingsProvider;

        BitmapSource _image;
        private PhotoSendSettings _settings;

        public SendPhotoByEmailViewModel(IPhotoManager photoManager, ISettingsProvider<PhotoSendSettings>settingsProvider, INavigationService navigationService)
            :base(navigationService)
        {
            _photoManager = photoManager;
            _settingsProvider = settingsProvider;
        }

        public BitmapSource Image
        {
            get { return _image; }
            set
            {
                _image = value;
                NotifyOfPropertyChange(() => Image);
            }
        }

        public override void SendEmail()
        {
            base.SendEmail();
            // _settings is loaded in OnInitializeAsync, so this relies on initialization having
            // run.
            _settings.ToEmailAddress = ToEmail;
            _settingsProvider.SaveSettings(_settings);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            _settings = _settingsProvider.LoadSettings();
            ToEmail = _settings.ToEmailAddress;

            Subject = "Send photo";
            Body = "Photo is attached.";

            Stream imageStream = _photoManager.Stream;
            if (imageStream != null)
            {
                var photo = new BitmapImage();
                photo.SetSource(imageStream);
                // The rotation recorded at capture is applied to the pixels here, so the shown
                // image and the attachment both come out upright.
                Image = Rotate(photo, _photoManager.RotationDegrees);

                // The attachment is built from the rotated image, not from the original stream, so
                // the sent file matches what is shown.
                Attachment = ConvertToBytes(Image);
                AttachmentType = "image/jpeg";
                AttachmentName = "photo.jpg";
            }
        }

        private byte[] ConvertToBytes(BitmapSource bitmapImage)
        {
            using (var ms = new MemoryStream())
            {
                var img = new WriteableBitmap(bitmapImage);
                // Orientation 0 and quality 100: the rotation is already in the pixels, so none is
                // added while encoding.
                img.SaveJpeg(ms, img.PixelWidth,img.PixelHeight,0,100);

                return ms.ToArray();
            }
        }

        /// <summary>
        /// A quarter turn swaps the sides, so a 90 degree turn of a 640x480 image is drawn into a
        /// 480x640 target.
        /// </summary>
        private static BitmapSource Rotate(BitmapSource bitmap, double degrees)
        {
            // The C# remainder keeps the sign, hence Abs: 270 % 180 = 90 and -90 % 180 = -90, both
            // of which swap the sides, while 0 and 180 keep the size.
            var writeableBmp = Math.Abs(degrees % 180) == 90
                ? new WriteableBitmap(bitmap.PixelHeight, bitmap.PixelWidth)
                : new WriteableBitmap(bitmap.PixelWidth, bitmap.PixelHeight);

            int width = writeableBmp.PixelWidth;
            int height = writeableBmp.PixelHeight;
            // The image is laid out as a square of the larger side, so turning it about the
            // square's centre keeps the content within that square.
            int maxDimension = Math.Max(width, height);
            
            Image image = new Image
            {
                Width = maxDimension,
                Height = maxDimension,
                Source = bitmap
            };

            // The order matters: the rotation about the square's centre runs first, then the
            // translation moves the result onto the target.
            var transform = new TransformGroup();
            RotateTransform rotateTransform = new RotateTransform
                                                  {
                                                      Angle = degrees,
                                                      CenterX = maxDimension / 2.0,
                                                      CenterY = maxDimension / 2.0
                                                  };
            transform.Children.Add(rotateTransform);
            // Shifts the rotated square back to the target's origin; for a 480x640 target this is
            // X = -(640-480)/2 = -80 and Y = 0.
            TranslateTransform translateTransform = new TranslateTransform
                                                        {
                                                            X = -(maxDimension - width) / 2.0,
                                                            Y = -(maxDimension - height) / 2.0
                                                        };
            transform.Children.Add(translateTransform);

            // Render draws the element through the transform into the bitmap's pixels, and
            // Invalidate makes the bitmap show the new pixels.
            writeableBmp.Render(image, transform);
            writeableBmp.Invalidate();

            return writeableBmp;
        }
    }

}
