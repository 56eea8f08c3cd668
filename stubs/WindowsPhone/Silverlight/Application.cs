// Stand-in for the phone's Silverlight Application: the app package is a folder of files, and
// InitializeComponent creates the objects that App.xaml declares in Application.Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Resources;
using System.Xml.Linq;
using WindowsPhone.Host;

namespace System.Windows
{
    public class Application
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
            Resources = new Dictionary<object, object>();
            // A new app gets a new lifetime service and no open popups.
            new Microsoft.Phone.Shell.PhoneApplicationService();
            System.Windows.Controls.Primitives.Popup.OpenPopups.Clear();
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public Dictionary<object, object> Resources { get; private set; }

        /// <summary>
        /// Reads a file of the app package; null when there is none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            var path = Path.Combine(PhoneHost.PackageFolder, uriResource.OriginalString.TrimStart('/'));
            return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path), null) : null;
        }

        /// <summary>
        /// Loads App.xaml from the package and creates each object of Application.Resources, by
        /// the CLR namespace and assembly its XML namespace names.
        /// </summary>
        protected void InitializeComponent()
        {
            var xaml = XDocument.Load(Path.Combine(PhoneHost.PackageFolder, "App.xaml"));
            var resources = xaml.Root.Elements().Where(x => x.Name.LocalName == "Application.Resources");
            foreach (var element in resources.SelectMany(x => x.Elements()))
            {
                var instance = Activator.CreateInstance(ResolveType(element.Name));
                var key = (object)(string)element.Attribute(XamlNamespace + "Key") ?? instance.GetType();
                Resources[key] = instance;
            }
        }

        private Type ResolveType(XName name)
        {
            // xmlns="clr-namespace:Some.Namespace;assembly=Some.Assembly"; without an assembly, the
            // app's own.
            var parts = name.NamespaceName.Split(';');
            var clrNamespace = parts[0].Substring("clr-namespace:".Length);
            var assembly = parts.Length > 1
                ? Assembly.Load(parts[1].Substring("assembly=".Length))
                : GetType().Assembly;
            var typeName = clrNamespace + "." + name.LocalName;
            var type = assembly.GetType(typeName);
            if (type == null)
            {
                throw new InvalidOperationException("App.xaml names an unknown type " + typeName);
            }

            return type;
        }
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2
    }

    /// <summary>
    /// The phone's message box; here the message is reported and the user's OK is taken at once.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            PhoneHost.Report("MessageBox: " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}

namespace System.Xml
{
    /// <summary>
    /// Resolves relative URIs to files of the app package.
    /// </summary>
    public class XmlXapResolver : XmlUrlResolver
    {
        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            return new Uri(Path.GetFullPath(Path.Combine(PhoneHost.PackageFolder, relativeUri)));
        }
    }
}
