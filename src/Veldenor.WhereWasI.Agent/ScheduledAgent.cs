using Microsoft.Phone.Scheduler;
using Veldenor.Infra.UILogic.Services;
using Veldenor.WhereWasI.Logic;
using Veldenor.WhereWasI.UI.Models;

namespace Veldenor.WhereWasI.Agent
{
    /// <summary>
    /// The periodic agent: logs one location reading while the user allows it.
    /// </summary>
    public class ScheduledAgent : ScheduledTaskAgent
    {
        protected override void OnInvoke(ScheduledTask task)
        {
            var settings = new LocalStorageSettingsProvider<WhereWasISettings>().LoadSettings();
            if (settings.IsLocationEnabled)
            {
                new LocationUpdater().UpdateLocation(NotifyComplete);
            }
            else
            {
                NotifyComplete();
            }
        }
    }
}
