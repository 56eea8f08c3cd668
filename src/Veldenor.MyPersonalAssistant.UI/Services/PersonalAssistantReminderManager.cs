/*
 * Keeps automatic birthday reminders in step with the phone's contacts and a settings flag, on top
 * of the base manager's store, save and delete operations. When the flag is off, SyncAutoReminders
 * deletes the automatic birthday reminders. When it is on, it asks the contact manager for
 * contacts, and the callback creates reminders for birthdays in a window around today. Existing
 * reminders are never updated, only added to. Both paths end by raising AutoRemindersChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.UserData;
using Veldenor.Infra.Reminders.Data;
using Veldenor.Infra.Reminders.Logic;
using Veldenor.Infra.Reminders.UILogic;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.Infra.UILogic.Services;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Models;

namespace Veldenor.MyPersonalAssistant.UI.Services
{
    public class PersonalAssistantReminderManager : ReminderManager<Reminder>, IPersonalAssistantReminderManager
    {
        private readonly IContactManager _contactManager;
        /// <summary>
        /// Loaded once in the constructor. Both the enable flag and the days-before offset are read
        /// from this instance at sync time.
        /// </summary>
        private PersonalAssistantSettings _settings;

        public PersonalAssistantReminderManager(IReminderObjectStore<Reminder> store, IReminderUriBuilder<Reminder> reminderUriBuilder, IReminderTileUpdater tileUpdater, IContactManager contactManager, ISettingsProvider<PersonalAssistantSettings> settingsProvider)
            : base(store, reminderUriBuilder, tileUpdater)
        {
            _contactManager = contactManager;
            _settings = settingsProvider.LoadSettings();
        }

        public event EventHandler AutoRemindersChanged;

        public void SyncAutoReminders()
        {
            if (_settings.AutoCreateBirthdayReminders)
            {
                // Syncing continues in ContactsRetrieved when the contact manager hands back the
                // contact list.
                _contactManager.LoadContacts(ContactsRetrieved);
            }
            else
            {
                RemoveBirthdayReminders();
            }
        }

        private void ContactsRetrieved(IEnumerable<Contact> contacts)
        {
            SyncBirthdayReminders(contacts);
        }

        private void RemoveBirthdayReminders()
        {
            // Only reminders flagged automatic are removed, and a null flag counts as manual. The
            // list is materialised first so deletions do not run against the live query.
            var autoBirthdayReminders = AllReminders.OfType<BirthdayReminder>().Where(x => (x.IsAutomatic ?? false)).ToList();
            foreach (var reminder in autoBirthdayReminders)
            {
                DeleteReminder(reminder);
            }

            OnAutomaticRemindersChanged();
        }

        private void OnAutomaticRemindersChanged()
        {
            if (AutoRemindersChanged != null)
            {
                AutoRemindersChanged(this, new EventArgs());
            }
        }

        private void SyncBirthdayReminders(IEnumerable<Contact> contacts)
        {
            //Rather create them a little before their birthday, for cases where the user
            //won't be online anytime soon
            var today = DateTime.Today;
            // The window runs from three days back to one month ahead, e.g. on 10 Jun it is 7 Jun
            // to 10 Jul.
            var startDate = today.AddDays(-3.0);
            var endDate = today.AddMonths(1);

            // Contacts without a birthday must be dropped here, because the filter and the
            // schedule both read Birthdays.First().
            var birthdays = contacts.Where(x => x.Birthdays.Any());

            var forthcomingBirthdays = FilterBirthdays(birthdays, startDate, endDate);

            var autoBirthdayReminders = AllReminders.OfType<BirthdayReminder>();

            foreach (var contact in forthcomingBirthdays)
            {
                var contactName = contact.DisplayName;
                string contactNumber = null;
                if (contact.PhoneNumbers.Any())
                {
                    contactNumber = contact.PhoneNumbers.First().PhoneNumber;
                }

                // A match on display name and first number against any birthday reminder,
                // automatic or not, counts as existing. Two number-less contacts with the same
                // name therefore share one reminder.
                var foundReminder = autoBirthdayReminders.Any(x => x.ContactName == contactName && x.ContactNumber == contactNumber);
                // A new reminder fires at 09:00 on the configured number of days before the next
                // birthday. For example, a birthday on 20 Jun with 2 days gives 18 Jun 09:00.
                if (!foundReminder)
                {
                    //Gotta create the reminder
                    var reminder = new BirthdayReminder
                    {
                        Scheduled = NextBirthday(contact.Birthdays.First()).AddDays(-_settings.NumDaysBeforeBirthdayReminders).AddHours(9),
                        IsActive = true,
                        IsAutomatic = true,
                        ContactName = contactName,
                        ContactNumber = contactNumber
                    };

                    SaveReminder(reminder);
                }
            }

            // Raised even when nothing was created.
            OnAutomaticRemindersChanged();
        }

        private IEnumerable<Contact> FilterBirthdays(IEnumerable<Contact> contacts, DateTime startDate, DateTime endDate)
        {
            var results = new List<Contact>();

            foreach (var contact in contacts)
            {
                var bday = NextBirthday(contact.Birthdays.First());

                if (bday >= startDate && bday <= endDate)
                {
                    results.Add(contact);
                }
            }

            return results;
        }

        private DateTime NextBirthday(DateTime birthDate)
        {
            var today = DateTime.Today;
            // Only the first stored birthday is used. Its day is clamped to this year's month
            // length, so 29 Feb becomes 28 Feb in a non-leap year. A date before today rolls to
            // next year, e.g. on 10 Mar 2023 it gives 28 Feb 2024. Today itself counts as
            // upcoming.
            var day = Math.Min(birthDate.Day, DateTime.DaysInMonth(today.Year, birthDate.Month));
            var result = new DateTime(today.Year, birthDate.Month, day);

            if (result < today)
            {
                result = result.AddYears(1);
            }

            return result;
        }
    }
}
