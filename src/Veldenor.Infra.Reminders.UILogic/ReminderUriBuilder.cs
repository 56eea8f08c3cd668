/*
 * Builds navigation Uris for a view model through LocalUriBuilder's BuildUri. It passes the
 * reminder's Id as InitialReminderId for an existing reminder, or the type as
 * InitialAddReminderType when a new reminder is being added.
 */
using System;
using Veldenor.Infra.UILogic.Services;
using Veldenor.Infra.Reminders.Model;

using System.Linq.Expressions;

namespace Veldenor.Infra.Reminders.UILogic
{
    public class ReminderUriBuilder<TViewModel, TReminder> : LocalUriBuilder<TViewModel>, IReminderUriBuilder<TReminder>
        where TViewModel : IInitialReminderViewModel
        where TReminder : class, IReminder
    {
        public Uri Build(TReminder reminder)
        {
            return BuildUri(x => x.InitialReminderId, reminder.Id);
        }

        public Uri Build(int reminderType)
        {
            return BuildUri(x => x.InitialAddReminderType, reminderType);
        }
    }
}
