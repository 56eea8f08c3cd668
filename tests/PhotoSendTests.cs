/*
 * Drives the photo-sending app end to end on the simulated phone through the `TestPhone` helpers:
 * `Start` launches the app, `Page` is the current view model, and `Choose`, `Choices` and `Close`
 * answer prompts or shut the app. A generated picture passes through capture, rotation, attachment
 * and an SMTP send to a local netDumbster server, and the recipient is remembered afterwards.
 * Other tests cover the orientation-to-rotation mapping, sending with no recipient, the rating
 * prompt across starts, and the order-independent wiring of `ConnectCameraBehavior`.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using MimeKit;
using netDumbster.smtp;
using SkiaSharp;
using Veldenor.Infra.UILogic.Services;
using Veldenor.PhotoSend.UI.Behaviors;
using Veldenor.PhotoSend.UI.Model;
using Veldenor.PhotoSend.UI.ViewModels;
using WindowsPhone.Host;
using Xunit;

namespace Veldenor.Tests
{
    public class PhotoSendTests : TestPhone
    {
        private const string App = "Veldenor.PhotoSend.App";

        [Fact]
        public void TakingAPhotoTurnsItAttachesItAndTheSentMailRemembersTheRecipient()
        {
            // A 640x480 picture with a red top-left corner.
            var picture = Path.Combine(PhoneHost.StorageRoot, "picture.jpg");
            // The storage root may not exist yet, so it is created before the picture file is
            // written into it.
            Directory.CreateDirectory(PhoneHost.StorageRoot);
            using (var bitmap = new SKBitmap(640, 480))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                canvas.DrawRect(0, 0, 40, 40, new SKPaint { Color = SKColors.Red });
                // Quality 100 keeps the red square and the white background near their pure
                // colours, so the pixel thresholds below hold after encoding.
                File.WriteAllBytes(picture, bitmap.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
            }

            // This is set before `Start`, so the host returns this file when the app captures an
            // image.
            PhoneHost.CameraPicture = picture;
            Start(App);
            // The main page's camera is kept so that later the test can check it was disposed once
            // that page was left.
            var camera = ((MainViewModel)Page).Camera;
            ((MainViewModel)Page).TakePhoto();
            var send = (SendPhotoByEmailViewModel)Page;
            Assert.Equal("photo.jpg", send.AttachmentName);
            Assert.Equal("image/jpeg", send.AttachmentType);
            using (var photo = SKBitmap.Decode(send.Attachment))
            {
                // The default rotation of 90 turns the 640x480 picture into a 480x640 portrait
                // image.
                Assert.Equal(480, photo.Width);
                Assert.Equal(640, photo.Height);
                // A quarter turn clockwise maps (x, y) to (479 - y, x), so the red square's point
                // (20, 20) lands at (459, 20), beside the checked (460, 20). White has full green,
                // so green above 80 at (20, 20) and above 200 at (20, 620) shows those spots are
                // not red.
                Assert.True(photo.GetPixel(460, 20).Red > 200 && photo.GetPixel(460, 20).Green < 80);
                Assert.True(photo.GetPixel(20, 20).Green > 80 && photo.GetPixel(20, 620).Green > 200);
            }

            using (var server = SimpleSmtpServer.Start())
            {
                // This points the app at the throwaway server's port. It is cleared right after
                // sending, so later tests never reach a stopped server.
                Environment.SetEnvironmentVariable("SMTP_SERVER", "localhost:" + server.Configuration.Port);
                send.ToEmail = "friend@mail.example";
                send.SendEmail();
                Environment.SetEnvironmentVariable("SMTP_SERVER", null);

                // The server keeps only the raw message text, so MimeKit parses it to reach the
                // attachment.
                var mail = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(server.ReceivedEmail.Single().Data)));
                var attachment = (MimePart)mail.Attachments.Single();
                Assert.Equal("photo.jpg", attachment.FileName);
                var sent = new MemoryStream();
                attachment.Content.DecodeTo(sent);
                // Decoding removes the transfer encoding, so the mailed bytes must equal exactly
                // the bytes the send page held.
                Assert.Equal(send.Attachment, sent.ToArray());
            }

            // A successful send leaves the send page and returns to a main page.
            Assert.IsType<MainViewModel>(Page);
            Assert.Throws<ObjectDisposedException>(() => camera.CaptureImage());
            // The hardware shutter key on the new main page takes another photo. The send page it
            // opens comes up with the last recipient, which is also kept in the stored settings.
            CameraButtons.PressShutterKey();
            Assert.Equal("friend@mail.example", ((SendPhotoByEmailViewModel)Page).ToEmail);
            Assert.Equal("friend@mail.example", Get<ISettingsProvider<PhotoSendSettings>>().LoadSettings().ToEmailAddress);
        }

        [Fact]
        public void RotationFollowsThePageOrientation()
        {
            Start(App);
            var main = (MainViewModel)Page;
            Assert.Equal(90, main.RotationDegrees);
            main.Orientation = PageOrientation.LandscapeLeft;
            Assert.Equal(0, main.RotationDegrees);
            main.Orientation = PageOrientation.LandscapeRight;
            Assert.Equal(180, main.RotationDegrees);

            // The generated picture's dark top-left square, turned half a turn, fills the bottom-right.
            main.TakePhoto();
            using (var photo = SKBitmap.Decode(((SendPhotoByEmailViewModel)Page).Attachment))
            {
                Assert.True(photo.GetPixel(620, 460).Blue < 80 && photo.GetPixel(20, 20).Blue > 150);
            }
        }

        [Fact]
        public void SendingWithoutARecipientTellsTheUserAndStays()
        {
            Start(App);
            ((MainViewModel)Page).TakePhoto();
            ((SendPhotoByEmailViewModel)Page).SendEmail();
            Assert.IsType<SendPhotoByEmailViewModel>(Page);
            // A missing recipient produces a message box, recorded in the host log, and no
            // navigation away from the send page.
            Assert.Contains(PhoneHost.Log, x => x.StartsWith("MessageBox: The email could not be sent"));
        }

        [Fact]
        public void RatingIsAskedFromTheThirdStartAndYesOpensTheReview()
        {
            for (int start = 1; start <= 3; start++)
            {
                Start(App);
                // Starts one and two offer no "later" choice; only the third start asks for a
                // rating.
                Assert.Equal(start == 3, Choices().Contains("later"));
                Close();
            }

            // The third start was closed without an answer, so the fourth start asks again and
            // "yes" is chosen.
            Start(App);
            Choose("yes");
            Assert.Contains("launched MarketplaceReviewTask", PhoneHost.Log);
            Close();
            Start(App);
            // After "yes" the question never returns.
            Assert.Empty(Choices());
        }

        [Fact]
        public void CameraBehaviorFillsItsShapeOnceCameraAndShapeAreThere()
        {
            var camera = new PhotoCamera();
            var first = new System.Windows.Shapes.Rectangle();
            var behavior = new ConnectCameraBehavior();
            behavior.Attach(first);
            // With no camera yet, attaching leaves the shape unfilled.
            Assert.Null(first.Fill);
            behavior.Camera = camera;
            Assert.Same(camera, ((System.Windows.Media.VideoBrush)first.Fill).Source);

            var second = new System.Windows.Shapes.Rectangle();
            // Here the camera is set before attaching; the shape still gets filled, so either
            // order works.
            new ConnectCameraBehavior { Camera = camera }.Attach(second);
            Assert.NotNull(second.Fill);
        }
    }
}
