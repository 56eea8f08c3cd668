using Veldenor.Infra.DM;

namespace Veldenor.Infra.UI.Models
{
    /// <summary>
    /// Settings of an app that logs or shows the phone's location.
    /// </summary>
    public abstract class LocationSettingsBase : NotifyingObject
    {
        public bool IsLocationEnabled
        {
            get { return GetValue(() => IsLocationEnabled); }
            set { SetValue(() => IsLocationEnabled, value); }
        }

        protected override void OnInit()
        {
            InitProperty(() => IsLocationEnabled);
        }
    }
}
