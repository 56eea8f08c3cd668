/*
 * Supplies app metadata. Title and version come from the App element of WMAppManifest.xml in the
 * installed package, the version history comes from a bundled text resource, and the remaining
 * values are plain settable properties. Nothing is cached, so every read of AppName or AppVersion
 * parses the manifest again.
 */
using System;
using System.Windows;
using System.Xml;

namespace Veldenor.Infra.UILogic.Services
{
    public class AppMetaDataProvider : IAppMetaDataProvider
    {
        #region Implementation of IAppMetaDataProvider

        public string AppName
        {
            get { return GetAppAttribute("Title"); }
        }

        public string AppVersion
        {
            get { return GetAppAttribute("Version"); }
        }

        public string AppVersionHistory
        {
            get
            {
                // GetResourceStream returns null when the package has no such resource, and that
                // case falls through to the empty string.
                var streamResourceInfo = Application.GetResourceStream(new Uri("version_history.txt", UriKind.Relative));
                if (streamResourceInfo != null)
                {
                    var stream = streamResourceInfo.Stream;
                    if (stream.CanRead)
                    {
                        using (var streamReader = new System.IO.StreamReader(stream))
                        {
                            return streamReader.ReadToEnd();
                        }
                    }
                }

                return string.Empty;

               
            }
        }

        private static string GetAppAttribute(string attributeName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // XmlXapResolver lets XmlReader open a relative file name from inside the app package.
            settings.XmlResolver = new XmlXapResolver();

            using (XmlReader rdr = XmlReader.Create("WMAppManifest.xml",settings))
            {
                rdr.ReadToDescendant("App");
                if (!rdr.IsStartElement())
                {
                    // Reached when no App element exists, because ReadToDescendant then leaves the
                    // reader at the end of the file.
                    throw new FormatException("WMAppManifest.xml is missing App");
                }
                // Returns null when the App element has no attribute with that name.
                return rdr.GetAttribute(attributeName);
            }
        }

        public string PublisherEmail { get; set; }

        /// <summary>
        /// If never set, this holds Paid, the enum's first member, and LicensingService then
        /// reports a paid license.
        /// </summary>
        public LicenseMode LicenseMode { get; set; }

        public string PaidProductId { get; set; }

        #endregion

    }
}
