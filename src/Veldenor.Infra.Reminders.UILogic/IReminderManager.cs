/*
 * Declares the operations a reminder screen uses to list, fetch, save and delete reminders of one
 * type, and to start the background agent.
 */
using System.Collections.Generic;
using Veldenor.Infra.Reminders.Model;

namespace Veldenor.Infra.Reminders.UILogic
{
    public interface IReminderManager<TReminder>
        where TReminder : class, IReminder
    {
        IEnumerable<TReminder> AllReminders { get; }
        TSpecificReminder GetReminder<TSpecificReminder>(int reminderId)
            where TSpecificReminder : class, TReminder;
        void SaveReminder(TReminder reminder);
        void DeleteReminder(TReminder reminder);
        void StartAgent();
    }
}
