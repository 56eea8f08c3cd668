/*
 * Tests for the apps' data layer, each run against its own storage folder under the temp path,
 * which the constructor points PhoneHost at and Dispose deletes. A test writes through one store
 * instance and then reads through a new one, so it checks what reached the database file rather
 * than what one instance held in memory. The location test drives LocationUpdater by setting
 * PhoneHost.GpsPosition. The reminder tests go through PersonalAssistantObjectStore and open the
 * SQLite file directly, to build an older table or to read its user_version.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Veldenor.Infra.Data.ObjectStores.Database;
using Veldenor.MyPersonalAssistant.Data;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.WhereWasI.Logic;
using Veldenor.WhereWasI.Model;
using WindowsPhone.Host;
using Xunit;

namespace Veldenor.Tests
{
    public class DataTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so the GUID gives each test a
        /// folder of its own.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "data-tests-" + Guid.NewGuid().ToString("N"));

        public DataTests()
        {
            PhoneHost.StorageRoot = _root;
            PhoneHost.AppName = "DataTests";
            // Clears any position an earlier test set, so each test starts with no GPS fix.
            PhoneHost.GpsPosition = null;
        }

        public void Dispose()
        {
            PhoneHost.StorageRoot = null;
            PhoneHost.GpsPosition = null;
            Directory.Delete(_root, true);
        }

        [Fact]
        public void LocationUpdaterStoresOnlyNewPositions()
        {
            var updater = new LocationUpdater();
            var handled = 0;
            // With no GPS position the updater never calls the callback, so handled stays 0.
            updater.UpdateLocation(() => handled++);
            Assert.Equal(0, handled);

            PhoneHost.GpsPosition = "52.52,13.405";
            // Two updates at the same position: the callback runs on both (handled becomes 2), yet
            // only one LocationLog row is stored, as Single below checks.
            updater.UpdateLocation(() => handled++);
            updater.UpdateLocation(() => handled++);
            // A separate store instance, so the rows counted here are the ones the updater
            // persisted.
            var other = new DatabaseObjectStore<LocationLog>();
            var first = other.AllObjects.Single();
            Assert.Equal(2, handled);
            // The position string is "latitude,longitude", so 13.405 is the longitude.
            Assert.Equal(13.405, first.Longitude);

            PhoneHost.GpsPosition = "48.137,11.575";
            // A changed position adds a second row. The newest row by Created carries the new
            // latitude 48.137.
            updater.UpdateLocation(() => handled++);
            Assert.Equal(3, handled);
            Assert.Equal(48.137, other.AllObjects.OrderByDescending(x => x.Created).First().Latitude);
            Assert.Equal(2, other.AllObjects.Count());
        }

        [Fact]
        public void RemindersKeepTheirTypesEditsAndDeletes()
        {
            var when = DateTime.Now.AddDays(3);
            var store = new PersonalAssistantObjectStore();
            store.SaveReminder(new RegularReminder { Description = "water plants", Scheduled = when, IsActive = true });
            store.SaveReminder(new CallReminder { ContactName = "Ann", ContactNumber = "555", Scheduled = when, IsActive = true });
            store.SaveReminder(new BirthdayReminder { ContactName = "Bob", Scheduled = when, IsActive = true, IsAutomatic = true });
            // Ids run 1, 2, 3 in save order, and a newly created database is at schema version 1.
            Assert.Equal(new[] { 1, 2, 3 }, store.Reminders.Select(x => x.Id));
            Assert.Equal(1, UserVersion());

            var reopened = new PersonalAssistantObjectStore();
            // Reading back through a new store, each row comes back as the reminder subclass it
            // was saved as.
            var regular = (RegularReminder)reopened.Reminders.Single(x => x is RegularReminder);
            var call = (CallReminder)reopened.Reminders.Single(x => x is CallReminder);
            var birthday = (BirthdayReminder)reopened.Reminders.Single(x => x is BirthdayReminder);
            // when is compared by ticks, so the stored time must keep full precision. A regular
            // reminder that was never given IsAutomatic reads back null.
            Assert.Equal(new object[] { "water plants", when, true, null }, new object[] { regular.Description, regular.Scheduled, regular.IsActive, regular.IsAutomatic });
            Assert.Equal(new[] { "Ann", "555" }, new[] { call.ContactName, call.ContactNumber });
            Assert.Equal(new object[] { "Bob", true }, new object[] { birthday.ContactName, birthday.IsAutomatic });

            call.IsActive = false;
            // Saving a reminder that already has an Id updates its row. The count of 2 below
            // (three saved, one deleted) shows that the edit added no row.
            reopened.SaveReminder(call);
            reopened.DeleteReminder(regular);

            var last = new PersonalAssistantObjectStore();
            Assert.Equal(2, last.Reminders.Count);
            Assert.False(last.GetReminder(call.Id).IsActive);
            Assert.True(last.GetReminder(birthday.Id).IsActive);
        }

        [Fact]
        public void VersionZeroDatabaseGetsIsAutomaticColumn()
        {
            using (var connection = Open())
            {
                // A version-0 Reminder table: it has no IsAutomatic column, and user_version is
                // left at SQLite's default of 0.
                Run(connection, "CREATE TABLE Reminder (Id INTEGER PRIMARY KEY AUTOINCREMENT, ReminderType INTEGER, Scheduled TEXT, "
                                + "IsActive INTEGER, Description TEXT, ContactName TEXT, ContactNumber TEXT)");
                // AUTOINCREMENT gives Id 1 to type 2 and Id 2 to type 9. Type 9 is expected back
                // as a RegularReminder, type 2 as a CallReminder.
                Run(connection, "INSERT INTO Reminder (ReminderType, IsActive, ContactName) VALUES (2, 1, 'Ann'), (9, 1, NULL)");
            }

            var store = new PersonalAssistantObjectStore();
            // Opening the store moves the database to version 1 and keeps the existing rows
            // readable.
            Assert.Equal(1, UserVersion());
            var call = (CallReminder)store.Reminders.Single(x => x.Id == 1);
            Assert.Equal("Ann", call.ContactName);
            Assert.IsType<RegularReminder>(store.GetReminder(2));

            call.IsAutomatic = false;
            store.SaveReminder(call);
            // A new store reads back the false saved into the added IsAutomatic column.
            Assert.False(new PersonalAssistantObjectStore().GetReminder(1).IsAutomatic);
        }

        private SqliteConnection Open()
        {
            // This must be the file PersonalAssistantObjectStore opens, or the pre-made table and
            // the user_version checks would look at another database.
            var file = Path.Combine(PhoneHost.AppStorageFolder, "PersonalAssistant.sdf");
            // Pooling=False closes the file when the connection is disposed, so Dispose can delete
            // the test folder.
            var connection = new SqliteConnection("Data Source=" + file + ";Pooling=False");
            connection.Open();
            return connection;
        }

        private static object Run(SqliteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                return command.ExecuteScalar();
            }
        }

        private int UserVersion()
        {
            using (var connection = Open())
            {
                // Microsoft.Data.Sqlite returns SQLite integers as long, hence the conversion.
                return Convert.ToInt32(Run(connection, "PRAGMA user_version"));
            }
        }
    }
}
