/*
 * Keeps one settings object per type in the app's isolated-storage application settings.
 * LoadSettings caches the first object it returns, whether read from storage or newly created, and
 * keeps returning that same instance.
 */
using System.IO.IsolatedStorage;

namespace Veldenor.Infra.UILogic.Services
{
    /// <summary>
    /// The new() constraint lets LoadSettings create a default object when nothing is stored.
    /// </summary>
    public class LocalStorageSettingsProvider<TSettings> : ISettingsProvider<TSettings> where TSettings : class, new()
    {
        private readonly IsolatedStorageSettings _isolatedStorageSettings;
        private TSettings _settings;
        private readonly string _settingsKey;

        public LocalStorageSettingsProvider()
        {
            _isolatedStorageSettings = IsolatedStorageSettings.ApplicationSettings;
            // Name leaves out the namespace, so RatingSettings is stored under "RatingSettings",
            // and two settings types with the same simple name would share one stored entry.
            _settingsKey = typeof (TSettings).Name;
        }

        #region Implementation of ISettingsProvider<TSetting>

        public TSettings LoadSettings()
        {
            if(_settings != null)
            {
                return _settings;
            }

            if (_isolatedStorageSettings.Contains(_settingsKey))
            {
                // Throws InvalidCastException if the value stored under this key is not a
                // TSettings.
                _settings = (TSettings)_isolatedStorageSettings[_settingsKey];
                return _settings;
            }

            _settings = new TSettings();
            return _settings;
        }
        

        /// <summary>
        /// Does not replace the cached instance, so LoadSettings keeps returning whatever it
        /// returned first.
        /// </summary>
        public void SaveSettings(TSettings settings)
        {
            
            // Updates the dictionary and saves it, so each change survives the app's end.
            _isolatedStorageSettings[_settingsKey] = settings;
            _isolatedStorageSettings.Save();
        }

        #endregion
    }
}
