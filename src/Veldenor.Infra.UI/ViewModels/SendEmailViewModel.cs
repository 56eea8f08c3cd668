/*
 * Screen holding the recipient, subject and body that the view binds to; each of these setters
 * raises a change notification. It also holds an optional attachment given as bytes with a name
 * and a media type, whose properties raise none. SendEmail reads the server and sender settings
 * from the environment on every call, builds the message, adds the attachment when one is set, and
 * sends synchronously. Any failure while building or sending is logged and shown, and only a
 * completed send is logged as sent and leads back to the previous page.
 */
using System;
using System.IO;
using System.Net.Mail;
using System.Windows;
using Caliburn.Micro;
using Veldenor.Infra.UILogic.Helpers;

namespace Veldenor.Infra.UI.ViewModels
{
    /// <summary>
    /// Writes an email with an optional attachment and sends it by SMTP to the server named by the
    /// SMTP_SERVER setting ("host:port", localhost:25 by default), from SMTP_FROM.
    /// </summary>
    public class SendEmailViewModel : Screen
    {
        private readonly INavigationService _navigationService;
        private string _toEmail;
        private string _subject;
        private string _body;

        public SendEmailViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public string ToEmail
        {
            get { return _toEmail; }
            set
            {
                _toEmail = value;
                NotifyOfPropertyChange(() => ToEmail);
            }
        }

        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                NotifyOfPropertyChange(() => Subject);
            }
        }

        public string Body
        {
            get { return _body; }
            set
            {
                _body = value;
                NotifyOfPropertyChange(() => Body);
            }
        }

        public byte[] Attachment { get; set; }

        public string AttachmentType { get; set; }

        public string AttachmentName { get; set; }

        /// <summary>
        /// A mail that cannot be sent is reported to the user, and the page stays.
        /// </summary>
        public virtual void SendEmail()
        {
            // Split cuts at every colon. "host:587" gives host and port 587, and a value without a
            // colon gives only a host, so port 25 is used. A port that is not a number makes
            // int.Parse throw inside the try below.
            var server = (Environment.GetEnvironmentVariable("SMTP_SERVER") ?? "localhost:25").Split(':');
            try
            {
                using (var message = new MailMessage(Environment.GetEnvironmentVariable("SMTP_FROM") ?? "phone@localhost", ToEmail, Subject, Body))
                using (var client = new SmtpClient(server[0], server.Length > 1 ? int.Parse(server[1]) : 25))
                {
                    if (Attachment != null)
                    {
                        // The stream wraps the byte array; disposing the message at the end of the
                        // using also disposes its attachments.
                        message.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(Attachment), AttachmentName, AttachmentType));
                    }

                    client.Send(message);
                }
            }
            catch (Exception e)
            {
                AuditHelper.LogError("Could not send email", e);
                MessageBox.Show("The email could not be sent: " + e.Message);
                return;
            }

            AuditHelper.LogEvent("Email sent");
            // Reached only when Send returned without an exception.
            _navigationService.GoBack();
        }
    }
}
