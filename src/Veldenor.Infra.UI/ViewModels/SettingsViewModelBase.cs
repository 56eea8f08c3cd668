using Caliburn.Micro;
using Veldenor.Infra.UI.Models;

namespace Veldenor.Infra.UI.ViewModels
{
    /// <summary>
    /// A settings page whose location switch reads and writes the app's settings.
    /// </summary>
    public abstract class SettingsViewModelBase : Screen
    {
        public bool IsLocationEnabled
        {
            get { return Settings.IsLocationEnabled; }
            set
            {
                Settings.IsLocationEnabled = value;
                NotifyOfPropertyChange(() => IsLocationEnabled);
            }
        }

        protected abstract LocationSettingsBase Settings { get; }
    }
}
