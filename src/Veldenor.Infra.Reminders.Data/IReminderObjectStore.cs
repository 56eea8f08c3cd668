using System.Collections.Generic;
using Veldenor.Infra.Reminders.Model;

namespace Veldenor.Infra.Reminders.Data
{
    /// <summary>
    /// Keeps an app's reminders; saving a reminder stores a new one or the edits of a stored one.
    /// </summary>
    public interface IReminderObjectStore<TReminder>
        where TReminder : class, IReminder
    {
        IList<TReminder> Reminders { get; }
        TReminder GetReminder(int reminderId);
        void SaveReminder(TReminder reminder);
        void DeleteReminder(TReminder reminder);
    }
}
