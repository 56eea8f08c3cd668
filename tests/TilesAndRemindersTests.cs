using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Veldenor.Infra.Reminders.Data;
using Veldenor.Infra.Reminders.Logic;
using Veldenor.Infra.Reminders.Model;
using Veldenor.Infra.Reminders.UILogic;
using Veldenor.Infra.Tiles.Logic;
using WindowsPhone.Host;
using Xunit;

namespace Veldenor.Tests
{
    public class TilesAndRemindersTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid().ToString("N"));
        private readonly MemoryStore _store = new MemoryStore();

        public TilesAndRemindersTests()
        {
            PhoneHost.StorageRoot = _root;
            PhoneHost.AppName = "TilesTests";
            PhoneHost.PackageFolder = _root;
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            PhoneHost.StorageRoot = null;
            PhoneHost.AppName = "App";
            PhoneHost.PackageFolder = ".";
            Directory.Delete(_root, true);
        }

        [Fact]
        public void SaveSchedulesActiveFutureRemindersAndEditReplacesTheAlert()
        {
            var manager = NewManager();
            var soon = DateTime.Now.AddHours(1);
            var edited = Add(1, true, soon);
            manager.SaveReminder(edited);
            manager.SaveReminder(Add(2, false, soon));
            manager.SaveReminder(Add(3, true, DateTime.Now.AddHours(-1)));

            var alert = (Reminder)ScheduledActionService.Find("1");
            Assert.Equal(new[] { "1" }, ScheduledActionService.GetActions<Reminder>().Select(x => x.Name));
            Assert.Equal(("T1", "V1", soon, "/Details.xaml?Id=1"), (alert.Title, alert.Content, alert.BeginTime, alert.NavigationUri.OriginalString));
            Assert.Equal(1, AppTile().Count);

            edited.Title = "Edited";
            edited.RecurrenceType = RecurrenceType.Weekly;
            manager.SaveReminder(edited);
            alert = ScheduledActionService.GetActions<Reminder>().Single();
            Assert.Equal(("Edited", RecurrenceInterval.Weekly), (alert.Title, alert.RecurrenceType));

            edited.IsActive = false;
            manager.SaveReminder(edited);
            Assert.Empty(ScheduledActionService.GetActions<Reminder>());
        }

        [Fact]
        public void NewManagerCleansOnlyExpiredAlerts()
        {
            var past = DateTime.Now.AddMinutes(-5);
            ScheduledActionService.Add(new Reminder("old") { BeginTime = past });
            ScheduledActionService.Add(new Reminder("daily") { BeginTime = past, RecurrenceType = RecurrenceInterval.Daily });
            ScheduledActionService.Add(new Reminder("later") { BeginTime = DateTime.Now.AddHours(1) });

            NewManager();

            Assert.Equal(new[] { "daily", "later" }, ScheduledActionService.GetActions<Reminder>().Select(x => x.Name));
        }

        [Fact]
        public void TileCountsActiveRemindersWhoseTimeHasPassed()
        {
            var past = DateTime.Now.AddMinutes(-1);
            Add(1, true, past);
            Add(2, true, past.AddDays(-3));
            Add(3, false, past);
            Add(4, true, DateTime.Now.AddHours(1));

            new ReminderTileUpdater<TestReminder>(_store).UpdateEnvironment();

            Assert.Equal(2, AppTile().Count);
        }

        [Fact]
        public void AdvancedTileUpdaterAddsFindsAndRemovesTiles()
        {
            var updater = new AdvancedTileUpdater();
            var uri = new Uri("/EditView.xaml?Type=1", UriKind.Relative);
            updater.AddTile(uri, "Add call", new Uri("/Images/Call.png", UriKind.Relative));
            Assert.True(updater.DoesTileExist(new Uri(uri.OriginalString, UriKind.Relative)));

            updater.UpdateMainTileCount(5);
            var added = ShellTile.ActiveTiles.Single(x => x.NavigationUri == uri);
            Assert.Equal(("Add call", (int?)null, 5), (added.Title, added.Count, AppTile().Count));

            updater.RemoveTile(uri);
            updater.RemoveTile(uri);
            Assert.False(updater.DoesTileExist(uri));
            Assert.Equal("/", ShellTile.ActiveTiles.Single().NavigationUri.OriginalString);
        }

        [Fact]
        public void PeriodicAgentIsRegisteredOnlyWhenTheManifestNamesOne()
        {
            var manifest = Path.Combine(_root, "WMAppManifest.xml");
            var manager = NewManager();
            File.WriteAllText(manifest, "<Deployment><App><Tasks><DefaultTask Name='_default' /></Tasks></App></Deployment>");
            Assert.Throws<InvalidOperationException>(manager.StartAgent);
            Assert.Null(ScheduledActionService.Find("PeriodicAgent"));

            File.WriteAllText(manifest, "<Deployment><Tasks><ExtendedTask Name='BackgroundTask'><BackgroundServiceAgent "
                + "Specifier='ScheduledTaskAgent' Name='Agent' Source='Agent' Type='Agent.ScheduledAgent' /></ExtendedTask></Tasks></Deployment>");
            manager.StartAgent();
            manager.StartAgent();
            Assert.IsType<PeriodicTask>(ScheduledActionService.Find("PeriodicAgent"));
        }

        private ReminderManager<TestReminder> NewManager() =>
            new ReminderManager<TestReminder>(_store, new Uris(), new ReminderTileUpdater<TestReminder>(_store));

        private TestReminder Add(int id, bool isActive, DateTime scheduled)
        {
            var reminder = new TestReminder { Id = id, Title = "T" + id, DisplayValue = "V" + id, IsActive = isActive, Scheduled = scheduled };
            _store.SaveReminder(reminder);
            return reminder;
        }

        private static ShellTile AppTile() => ShellTile.ActiveTiles.Single(x => x.NavigationUri.OriginalString == "/");

        private class TestReminder : IReminder
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string DisplayValue { get; set; }
            public DateTime Scheduled { get; set; }
            public bool IsActive { get; set; }
            public RecurrenceType RecurrenceType { get; set; }
        }

        private class MemoryStore : IReminderObjectStore<TestReminder>
        {
            public IList<TestReminder> Reminders { get; } = new List<TestReminder>();

            public TestReminder GetReminder(int reminderId) => Reminders.FirstOrDefault(x => x.Id == reminderId);

            public void SaveReminder(TestReminder reminder)
            {
                Reminders.Remove(reminder);
                Reminders.Add(reminder);
            }

            public void DeleteReminder(TestReminder reminder) => Reminders.Remove(reminder);
        }

        private class Uris : IReminderUriBuilder<TestReminder>
        {
            public Uri Build(TestReminder reminder) => new Uri("/Details.xaml?Id=" + reminder.Id, UriKind.Relative);

            public Uri Build(int reminderType) => null;
        }
    }
}
