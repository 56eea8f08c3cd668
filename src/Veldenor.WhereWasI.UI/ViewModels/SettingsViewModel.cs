/*
 * Settings page view model. It loads its own copy of the app settings and exposes it to the shared
 * base class through the Settings override.
 */
using Veldenor.Infra.UI.Models;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Services;
using Veldenor.WhereWasI.UI.Models;

namespace Veldenor.WhereWasI.UI.ViewModels
{
    public class SettingsViewModel : SettingsViewModelBase
    {
        private readonly WhereWasISettings _settings;

        public SettingsViewModel(ISettingsProvider<WhereWasISettings> settingsProvider)
        {
            _settings = settingsProvider.LoadSettings();
        }

        protected override LocationSettingsBase Settings { get { return _settings; } }
    }
}
