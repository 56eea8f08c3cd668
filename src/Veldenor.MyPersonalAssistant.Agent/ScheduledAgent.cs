using Microsoft.Phone.Scheduler;
using Veldenor.Infra.Reminders.Logic;
using Veldenor.MyPersonalAssistant.Data;
using Reminder = Veldenor.MyPersonalAssistant.Model.Reminder;

namespace Veldenor.MyPersonalAssistant.Agent
{
    /// <summary>
    /// The periodic agent: sets the app tile's count to the reminders that are due.
    /// </summary>
    public class ScheduledAgent : ScheduledTaskAgent
    {
        protected override void OnInvoke(ScheduledTask task)
        {
            new ReminderTileUpdater<Reminder>(new PersonalAssistantObjectStore()).UpdateEnvironment();
            NotifyComplete();
        }
    }
}
