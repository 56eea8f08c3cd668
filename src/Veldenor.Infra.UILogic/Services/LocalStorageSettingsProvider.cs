using System.IO.IsolatedStorage;

namespace Veldenor.Infra.UILogic.Services
{
    /// <summary>
    /// Stores one TSettings object in application isolated storage, keyed by the type's short name,
    /// so two types sharing a name would overwrite each other.
    /// </summary>
    public class LocalStorageSettingsProvider<TSettings> : ISettingsProvider<TSettings> where TSettings : class, new()
    {
        private readonly IsolatedStorageSettings _isolatedStorageSettings;
        private TSettings _reminderSettings;
        private readonly string _reminderSettingsPropName;

        public LocalStorageSettingsProvider()
        {
            _isolatedStorageSettings = IsolatedStorageSettings.ApplicationSettings;
            _reminderSettingsPropName = typeof (TSettings).Name;
        }

        #region Implementation of ISettingsProvider<TSetting>

        public TSettings LoadSettings()
        {
            // Caches the first loaded instance, so every caller shares the same object.
            if(_reminderSettings != null)
            {
                return _reminderSettings;
            }

            if (_isolatedStorageSettings.Contains(_reminderSettingsPropName))
            {
                _reminderSettings = (TSettings)_isolatedStorageSettings[_reminderSettingsPropName];
                return _reminderSettings;
            }

            // A missing entry gives a new default object, which is not written until SaveSettings
            // is called.
            _reminderSettings = new TSettings();
            return _reminderSettings;
        }
        

        public void SaveSettings(TSettings settings)
        {
            
            // Updates the dictionary and saves it, so each change survives the app's end.
            _isolatedStorageSettings[_reminderSettingsPropName] = settings;
            _isolatedStorageSettings.Save();
        }

        #endregion
    }
}
