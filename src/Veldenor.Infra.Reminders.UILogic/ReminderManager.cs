/*
 * Keeps a reminder store and the phone's scheduled-action service in step for one reminder type.
 * Saving writes to the store, drops any phone reminder named by the reminder's Id, adds a new one
 * only when the reminder is active and due in the future, and then refreshes the tile environment.
 * Deleting removes the scheduled entry before the store record. Building a manager clears phone
 * reminders that are no longer scheduled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldenor.Infra.Reminders.Model;
using Veldenor.Infra.Reminders.Data;
using Veldenor.Infra.Reminders.Logic;

using RecurrenceInterval = Microsoft.Phone.Scheduler.RecurrenceInterval;
using PhoneReminder = Microsoft.Phone.Scheduler.Reminder;
using Microsoft.Phone.Scheduler;

namespace Veldenor.Infra.Reminders.UILogic
{
    public class ReminderManager<TReminder> : IReminderManager<TReminder>
        where TReminder : class, IReminder        
    {
        private readonly IReminderObjectStore<TReminder> _store;
        private readonly IReminderUriBuilder<TReminder> _reminderUriBuilder;
        private readonly IReminderTileUpdater _tileUpdater;       

        public ReminderManager(IReminderObjectStore<TReminder> store, IReminderUriBuilder<TReminder> reminderUriBuilder,
            IReminderTileUpdater tileUpdater)
        {
            _store = store;
            _reminderUriBuilder = reminderUriBuilder;
            _tileUpdater = tileUpdater;

            // This runs on every construction, so stale phone reminders are purged before any save
            // or delete.
            CleanOldReminders();
        }

        public TSpecificReminder GetReminder<TSpecificReminder>(int reminderId)
            where TSpecificReminder : class, TReminder
        {
            // The as cast makes this return null when the stored reminder is not a
            // TSpecificReminder.
            return _store.GetReminder(reminderId) as TSpecificReminder;
        }

        public void SaveReminder(TReminder reminder)
        {
            _store.SaveReminder(reminder);

            // The phone entry's name is the Id string, so removing it first lets an edited
            // reminder be re-added under the same name. It also clears the entry when the reminder
            // has become inactive or its time has passed.
            RemoveScheduledReminder(reminder);

            // A reminder scheduled for an hour ago is still stored, but it gets no phone reminder.
            if (reminder.IsActive && reminder.Scheduled > DateTime.Now)
            {
                var alarm = new PhoneReminder(reminder.Id.ToString())
                {
                    Title = reminder.Title,
                    Content = reminder.DisplayValue,
                    BeginTime = reminder.Scheduled,
                    RecurrenceType = ConvertRecurrenceType(reminder.RecurrenceType),
                    NavigationUri = _reminderUriBuilder.Build(reminder)
                };

                ScheduledActionService.Add(alarm);
            }

            _tileUpdater.UpdateEnvironment();
        }

        public void DeleteReminder(TReminder reminder)
        {
            RemoveScheduledReminder(reminder);
            _store.DeleteReminder(reminder);
        }

        public void StartAgent()
        {
            const string periodicAgentName = "PeriodicAgent";
            // The Find check keeps repeated calls from adding a second task with the same name.
            if (ScheduledActionService.Find(periodicAgentName) == null)
            {
                var agent = new PeriodicTask(periodicAgentName)
                {
                    Description = "This background task is required in order to update the application live tile"
                };
                ScheduledActionService.Add(agent);
            }
        }        

        private RecurrenceInterval ConvertRecurrenceType(RecurrenceType recurrenceType)
        {
            switch (recurrenceType)
            {
                case RecurrenceType.None:
                    return RecurrenceInterval.None;
                case RecurrenceType.Daily:
                    return RecurrenceInterval.Daily;
                case RecurrenceType.Weekly:
                    return RecurrenceInterval.Weekly;
                case RecurrenceType.Monthly:
                    return RecurrenceInterval.Monthly;
                default:
                    // Any other value throws here, after SaveReminder has already written the
                    // store and removed the old entry.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private static void CleanOldReminders()
        {
            // Only phone reminders whose IsScheduled is false are removed. Scheduled ones stay.
            var reminders = ScheduledActionService.GetActions<PhoneReminder>().Where(x => !x.IsScheduled);
            foreach (var reminder in reminders)
                ScheduledActionService.Remove(reminder.Name);
        }

        private static void RemoveScheduledReminder(TReminder reminder)
        {
            var name = reminder.Id.ToString();
            // The Find check makes removal a no-op for a reminder that was never scheduled.
            if (ScheduledActionService.Find(name) != null)
                ScheduledActionService.Remove(name);
        }

        public IEnumerable<TReminder> AllReminders
        {
            get { return _store.Reminders; }
        }
    }
}
