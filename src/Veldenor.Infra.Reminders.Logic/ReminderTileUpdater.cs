/*
 * Counts active, past-due reminders from the store given at construction and hands that count to
 * the inherited main-tile update on each UpdateEnvironment call.
 */
using System;
using System.Linq;
using Veldenor.Infra.Logic;
using Veldenor.Infra.Reminders.Data;
using Veldenor.Infra.Reminders.Model;

namespace Veldenor.Infra.Reminders.Logic
{
    public partial class ReminderTileUpdater<TReminder> :
        SimpleTileUpdater,IReminderTileUpdater
        where TReminder : class,IReminder
    {
        private readonly IReminderObjectStore<TReminder> _store;

        public ReminderTileUpdater(IReminderObjectStore<TReminder> store)
        {
            _store = store;
        }

        public void UpdateEnvironment()
        {
            // Strict less-than against local DateTime.Now, so a reminder scheduled exactly now is
            // not yet counted.
            var count = _store.Reminders.Count(x => x.IsActive && x.Scheduled < DateTime.Now);
            UpdateMainTileCount(count);
        }
    }
}
