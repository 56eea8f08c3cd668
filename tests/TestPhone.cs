using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Caliburn.Micro;
using Microsoft.Phone.Controls;
using WindowsPhone.Host;

namespace Veldenor.Tests
{
    /// <summary>
    /// Base of the app tests: a fresh phone storage per test, and an app started the way the phone
    /// host starts it (manifest, App.xaml, bootstrapper, Launching, default page).
    /// </summary>
    public abstract class TestPhone : IDisposable
    {
        public static readonly string RepoRoot = FindRepoRoot();

        protected TestPhone()
        {
            PhoneHost.StorageRoot = Path.Combine(Path.GetTempPath(), "phone-tests", Guid.NewGuid().ToString("N"));
            PhoneHost.GpsPosition = null;
            PhoneHost.CameraPicture = null;
            PhoneHost.ContactsFile = null;
            PhoneHost.Log.Clear();
        }

        /// <summary>
        /// Closes the app and removes the test's phone storage.
        /// </summary>
        public void Dispose()
        {
            Close();
            if (Directory.Exists(PhoneHost.StorageRoot))
            {
                Directory.Delete(PhoneHost.StorageRoot, true);
            }
        }

        protected static PhoneApplicationFrame Frame
        {
            get { return (PhoneApplicationFrame)Application.Current.RootVisual; }
        }

        protected static object Page
        {
            get { return Frame.CurrentPage.DataContext; }
        }

        protected static T Get<T>()
        {
            return IoC.Get<T>();
        }

        protected static void Start(string appFolder, string uri = null)
        {
            PhoneHost.PackageFolder = Path.Combine(RepoRoot, "src", appFolder);
            PhoneHost.AppName = appFolder;
            Program.Restart(uri);
        }

        protected static void Close()
        {
            Program.Close();
        }

        /// <summary>
        /// The button texts of the open dialog, and a tap on the one with the given text.
        /// </summary>
        protected static string[] Choices()
        {
            return Popup.OpenPopups.Count == 0
                ? new string[0]
                : ((StackPanel)Popup.OpenPopups.Last().Child).Children.OfType<Button>().Select(x => (string)x.Content).ToArray();
        }

        protected static void Choose(string text)
        {
            ((StackPanel)Popup.OpenPopups.Last().Child).Children.OfType<Button>().Single(x => (string)x.Content == text).PerformClick();
        }

        private static string FindRepoRoot()
        {
            var folder = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "Veldenor.slnx")))
            {
                folder = Path.GetDirectoryName(folder);
            }

            return folder;
        }
    }
}
