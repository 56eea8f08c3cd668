/*
 * Stores Reminder objects in the local database and keeps an in-memory list of them in step with
 * it. The constructor creates the database and stamps its schema version on first run, or
 * otherwise upgrades an older schema. The Reminders property loads every row once and caches the
 * list. Later lookups, adds and removes go through that cached list, while the same context queues
 * the inserts and deletes for SubmitChanges.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Data.Linq;
using Veldenor.Infra.Reminders.Data;
using Veldenor.MyPersonalAssistant.Model;

namespace Veldenor.MyPersonalAssistant.Data
{
    public class PersonalAssistantObjectStore : IReminderObjectStore<Reminder>
    {
        private const int CurrentSchemaVersion = 1;

        private readonly PersonalAssistantDataContext _context;
        private IList<Reminder> _reminders;

        public PersonalAssistantObjectStore()
        {
            _context = new PersonalAssistantDataContext(PersonalAssistantDataContext.DbConnectionString);

            if (!_context.DatabaseExists())
            {
                _context.CreateDatabase();
                // Without this stamp the version stays 0, and the next start would run the version
                // 1 upgrade on a database already created from the current mapping.
                UpdateSchemaVersion();
            }
            else
                UpdateSchema();
        }

        public IList<Reminder> Reminders
        {
            get
            {
                if (_reminders != null)
                    return _reminders;

                _reminders = LoadReminders();

                return _reminders;
            }
        }

        public Reminder GetReminder(int reminderId)
        {
            // Searches the cached list, loading it on first use, and returns null when no reminder
            // has that Id.
            return Reminders.Where(x => x.Id == reminderId).FirstOrDefault();
        }

        public void SaveReminder(Reminder reminder)
        {
            // An Id of zero or less marks a reminder not yet inserted; for any other reminder,
            // SubmitChanges only writes the changes the context already tracks.
            if (reminder.Id <= 0)
            {
                Reminders.Add(reminder);
                _context.Reminders.InsertOnSubmit(reminder);
            }

            _context.SubmitChanges();
        }

        public void DeleteReminder(Reminder reminder)
        {
            Reminders.Remove(reminder);
            _context.Reminders.DeleteOnSubmit(reminder);
            _context.SubmitChanges();
        }

        private IList<Reminder> LoadReminders()
        {
            return _context.Reminders.ToList();
        }

        private static void UpdateSchemaVersion()
        {
            using (var db = new PersonalAssistantDataContext(PersonalAssistantDataContext.DbConnectionString))
            {
                var dbUpdater = db.CreateDatabaseSchemaUpdater();
                dbUpdater.DatabaseSchemaVersion = CurrentSchemaVersion;
                dbUpdater.Execute();
            }
        }

        private static void UpdateSchema()
        {
            using (var db = new PersonalAssistantDataContext(PersonalAssistantDataContext.DbConnectionString))
            {
                var dbUpdater = db.CreateDatabaseSchemaUpdater();
                int currentSchemaVersion = dbUpdater.DatabaseSchemaVersion;
                if (currentSchemaVersion < 1)
                {
                    // Version 1:
                    if (currentSchemaVersion == 0)
                    {
                        dbUpdater.AddColumn<Reminder>("IsAutomatic");
                        dbUpdater.DatabaseSchemaVersion = 1;
                        dbUpdater.Execute();
                    }
                }
            }
        }
    }
}
