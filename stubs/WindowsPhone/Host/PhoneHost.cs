// Stand-in for the phone: what the host program gave the phone (storage root, GPS position,
// camera picture, contacts file), what the phone showed or launched, and the lists it keeps in the
// app's folder. Not part of the phone's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace WindowsPhone.Host
{
    public static class PhoneHost
    {
        private static string _storageRoot;

        /// <summary>
        /// Root of every app's isolated storage: PHONE_STORAGE_ROOT, else .phone-storage in the
        /// user's home folder. Tests point it at a temp folder.
        /// </summary>
        public static string StorageRoot
        {
            get
            {
                return _storageRoot
                       ?? Environment.GetEnvironmentVariable("PHONE_STORAGE_ROOT")
                       ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".phone-storage");
            }
            set { _storageRoot = value; }
        }

        /// <summary>
        /// Name of the running app's own folder under the storage root.
        /// </summary>
        public static string AppName { get; set; } = "App";

        /// <summary>
        /// The app's package: its manifest, App.xaml and content files.
        /// </summary>
        public static string PackageFolder { get; set; } = ".";

        /// <summary>
        /// The running app's isolated storage folder; created on first use.
        /// </summary>
        public static string AppStorageFolder
        {
            get
            {
                var folder = Path.Combine(StorageRoot, AppName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// A list the phone keeps as JSON in the running app's folder (tiles, scheduled actions);
        /// whenMissing before the first save.
        /// </summary>
        internal static List<T> LoadList<T>(string fileName, List<T> whenMissing)
        {
            var path = Path.Combine(AppStorageFolder, fileName);
            return File.Exists(path) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path)) : whenMissing;
        }

        internal static void SaveList<T>(string fileName, List<T> items)
        {
            File.WriteAllText(Path.Combine(AppStorageFolder, fileName), JsonSerializer.Serialize(items));
        }

        /// <summary>
        /// A kept URI as the app gave it: "/x" stays relative (it would be an absolute file URI on Unix).
        /// </summary>
        internal static Uri ToUri(string text)
        {
            if (text == null)
            {
                return null;
            }
            return new Uri(text, text.StartsWith("/") ? UriKind.Relative : UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// The GPS position the host was given, "latitude,longitude" (PHONE_GPS); null for none.
        /// </summary>
        public static string GpsPosition { get; set; } = Environment.GetEnvironmentVariable("PHONE_GPS");

        /// <summary>
        /// The JPEG file the camera captures (PHONE_CAMERA_PICTURE); null for a generated picture.
        /// </summary>
        public static string CameraPicture { get; set; } = Environment.GetEnvironmentVariable("PHONE_CAMERA_PICTURE");

        /// <summary>
        /// The camera sensor's angle in degrees (PHONE_CAMERA_ORIENTATION), 90 by default.
        /// </summary>
        public static double CameraOrientation { get; set; } =
            double.TryParse(Environment.GetEnvironmentVariable("PHONE_CAMERA_ORIENTATION"), out var o) ? o : 90;

        /// <summary>
        /// The contacts file (PHONE_CONTACTS): one contact a line,
        /// "Display Name;kind:number,kind:number;yyyy-MM-dd" (kinds Mobile, Home, Work; birthday optional).
        /// </summary>
        public static string ContactsFile { get; set; } = Environment.GetEnvironmentVariable("PHONE_CONTACTS");

        /// <summary>
        /// Everything launched or recorded (launchers, analytics), in order.
        /// </summary>
        public static List<string> Log { get; } = new List<string>();

        /// <summary>
        /// Whether Report also prints to the console (the host program turns it on).
        /// </summary>
        public static bool Echo { get; set; }

        public static void Report(string line)
        {
            Log.Add(line);
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }
    }
}
