// Stand-in for the phone's IsolatedStorageSettings: the app's settings dictionary, saved in the
// app's folder (__ApplicationSettings.json) as each value's type name and its JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using WindowsPhone.Host;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private class Entry
        {
            public string Type { get; set; }
            public JsonElement Value { get; set; }
        }

        private static IsolatedStorageSettings _applicationSettings;
        private readonly string _path;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        private IsolatedStorageSettings(string path)
        {
            _path = path;
            if (!File.Exists(path))
            {
                return;
            }
            var entries = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path));
            foreach (var entry in entries)
            {
                _values[entry.Key] = entry.Value.Type == null
                    ? null
                    : entry.Value.Value.Deserialize(Type.GetType(entry.Value.Type, FindAssembly, null, true));
            }
        }

        /// <summary>
        /// The running app's settings; read again from its folder when the storage root or app
        /// changed, or after Reset.
        /// </summary>
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                var path = Path.Combine(PhoneHost.AppStorageFolder, "__ApplicationSettings.json");
                if (_applicationSettings == null || _applicationSettings._path != path)
                {
                    _applicationSettings = new IsolatedStorageSettings(path);
                }
                return _applicationSettings;
            }
        }

        /// <summary>
        /// Drops the settings in memory, unsaved changes included, as when the app's process ends;
        /// the next access reads the saved file.
        /// </summary>
        public static void Reset()
        {
            _applicationSettings = null;
        }

        public object this[string key]
        {
            get { return _values[key]; }
            set { _values[key] = value; }
        }

        public bool Contains(string key)
        {
            return _values.ContainsKey(key);
        }

        public void Save()
        {
            var entries = _values.ToDictionary(
                x => x.Key,
                x => new Entry
                {
                    Type = x.Value == null ? null : x.Value.GetType().AssemblyQualifiedName,
                    Value = JsonSerializer.SerializeToElement(x.Value, x.Value == null ? typeof(object) : x.Value.GetType())
                });
            File.WriteAllText(_path, JsonSerializer.Serialize(entries));
        }

        private static Assembly FindAssembly(AssemblyName name)
        {
            // Assemblies the host loaded from a path are found among the loaded ones first.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == name.Name)
                   ?? Assembly.Load(name);
        }
    }
}
