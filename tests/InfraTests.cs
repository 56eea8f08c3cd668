/*
 * xUnit tests of shared infrastructure, run on the TestPhone base. They cover edit mode and
 * validation of reminder entities, an isolated storage object store, the rating service's
 * counting, contact lookup, the about page, and small helpers. Dialogs are answered with Choose
 * and listed with Choices. Launched phone tasks and message boxes are checked as lines of
 * PhoneHost.Log.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization;
using Caliburn.Micro;
using Microsoft.Phone.UserData;
using Veldenor.Infra.Data.ObjectStores;
using Veldenor.Infra.Data.ObjectStores.IsolatedStorage;
using Veldenor.Infra.Reminders.Model;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Model;
using Veldenor.Infra.UILogic.Services;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Converters;
using WindowsPhone.Host;
using Xunit;

namespace Veldenor.Tests
{
    public class InfraTests : TestPhone
    {
        /// <summary>
        /// DataContract and DataMember let the object store serialize Text.
        /// </summary>
        [DataContract]
        public class Note
        {
            [DataMember]
            public string Text { get; set; }
        }

        /// <summary>
        /// Supplies the store's folder name and the "xml" extension. The cleanup below expects the
        /// store to write Notes.xml inside a folder named after StoreName.
        /// </summary>
        private class NoteStore : IStoreMetadataProvider
        {
            public string StoreName { get; set; }

            public string StoreExtension
            {
                get { return "xml"; }
            }
        }

        [Fact]
        public void EntityEditModeCancelsOrAppliesAndValidates()
        {
            var reminder = new RegularReminder { Description = "a" };
            reminder.StartEditMode();
            reminder.Description = "b";
            // CancelChanges restores the value held when StartEditMode was called, so "b" is
            // dropped.
            reminder.CancelChanges();
            Assert.Equal("a", reminder.Description);

            bool applied = false;
            reminder.AppliedChanges += (s, e) => applied = true;
            reminder.StartEditMode();
            reminder.Description = "c";
            // ApplyChanges keeps "c" and raises AppliedChanges. The cancel that follows leaves "c"
            // in place, because the edit has already been applied.
            reminder.ApplyChanges();
            reminder.CancelChanges();
            Assert.True(applied);
            Assert.Equal("c", reminder.Description);

            var fresh = new CallReminder();
            // A new CallReminder already reports errors, including the empty contact. A contact
            // name and a future Scheduled clear all of them.
            Assert.True(fresh.HasErrors);
            Assert.Contains("Contact must not be empty", fresh.GetErrors("ContactName").Cast<string>());
            fresh.ContactName = "Ann";
            fresh.Scheduled = DateTime.Now.AddHours(1);
            Assert.False(fresh.HasErrors);
        }

        [Fact]
        public void IsolatedStorageStoreKeepsTheSingleObject()
        {
            // A fresh GUID gives every run its own folder, so runs never read each other's files.
            var metadata = new NoteStore { StoreName = "tests-" + Guid.NewGuid().ToString("N") };
            var single = new SingleObjectStore<Note>(new IsolatedStorageObjectStore<Note>(metadata));
            Assert.Null(single.Obj.Text);
            single.Obj.Text = "kept";
            single.ApplyChanges();
            try
            {
                // A second store over the same metadata reads back "kept", which shows that
                // ApplyChanges wrote the value to storage.
                Assert.Equal("kept", new SingleObjectStore<Note>(new IsolatedStorageObjectStore<Note>(metadata)).Obj.Text);
            }
            finally
            {
                using (var file = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    file.DeleteFile(metadata.StoreName + @"\Notes.xml");
                    file.DeleteDirectory(metadata.StoreName);
                    // The whole user store is removed only when the test's folder was the last
                    // thing in it.
                    if (file.GetFileNames().Length + file.GetDirectoryNames().Length == 0)
                    {
                        file.Remove();
                    }
                }
            }
        }

        [Fact]
        public void RatingCountRestartsAfterTwoWeeksAndNoStopsTheReminders()
        {
            new System.Windows.Application();
            var provider = new LocalStorageSettingsProvider<RatingSettings>();
            var settings = provider.LoadSettings();
            // The count started 20 days ago, more than two weeks back, so Initialize restarts it:
            // 5 becomes 1, and no rating dialog opens.
            settings.StartCountDate = DateTime.Now.AddDays(-20);
            settings.Count = 5;
            var rating = new RatingService(provider, new UserFeedbackService(), new EventAggregator());
            rating.Initialize();
            Assert.Equal(1, settings.Count);
            Assert.Empty(Choices());

            // Starting from 2, a dialog is answered "no" and Initialize is called again. The final
            // count of 3 and snooze being off show that the "no" stops further prompting.
            settings.Count = 2;
            rating.Initialize();
            Choose("no");
            rating.Initialize();
            Assert.False(settings.IsSnoozeEnabled);
            Assert.Equal(3, settings.Count);
        }

        [Fact]
        public void ContactManagerMatchesNumbersAndCallsAOneNumberContact()
        {
            new System.Windows.Application();
            PhoneHost.ContactsFile = Path.Combine(PhoneHost.StorageRoot, "contacts.txt");
            Directory.CreateDirectory(PhoneHost.StorageRoot);
            // Each line is "name;kind:number"; the file is read when the ContactManager looks
            // contacts up.
            File.WriteAllText(PhoneHost.ContactsFile, "Ann;mobile:1\nAnna;work:2\n");
            var manager = new ContactManager(new EventAggregator(), new ActionChooserService(new UserFeedbackService()));
            Contact found = null;
            // Searching "Ann" with number "2" finds "Anna", so the name need not match exactly and
            // the number decides. Number "3" matches no one, and the callback is then called with
            // null.
            manager.FindContact("Ann", "2", x => found = x);
            Assert.Equal("Anna", found.DisplayName);
            manager.FindContact("Ann", "3", x => found = x);
            Assert.Null(found);
            // With no number, the contact "Ann" is chosen. Having one number, it is called at
            // once, as the logged PhoneCallTask shows.
            manager.FindContact("Ann", null, manager.CallContact);
            Assert.Contains("launched PhoneCallTask DisplayName=Ann PhoneNumber=1", PhoneHost.Log);
        }

        [Fact]
        public void AboutPageShowsTheManifestAndWritesToThePublisher()
        {
            // Starts the photo send app from its folder; the next line's ShowAbout navigates to
            // the about page.
            Start("Veldenor.PhotoSend.App");
            ((Veldenor.PhotoSend.UI.ViewModels.MainViewModel)Page).ShowAbout();
            var about = (AboutViewModel)Page;
            // Both values come from that app's manifest.
            Assert.Equal("photo send", about.AppName);
            Assert.Equal("1.0.0.0", about.AppVersion);
            about.SendEmail();
            Assert.Contains(PhoneHost.Log, x => x.StartsWith("launched EmailComposeTask To=publisher@mail.example"));

            // The manifest is swapped for one with no App element. AppName then throws
            // FormatException, while AppVersionHistory falls back to an empty string.
            PhoneHost.PackageFolder = PhoneHost.StorageRoot;
            File.WriteAllText(Path.Combine(PhoneHost.StorageRoot, "WMAppManifest.xml"), "<Deployment><Other/></Deployment>");
            Assert.Throws<FormatException>(() => new AppMetaDataProvider().AppName);
            Assert.Equal(string.Empty, new AppMetaDataProvider().AppVersionHistory);
        }

        [Fact]
        public void HelpersConvertEnumerateAndRelay()
        {
            // GetValues keeps declaration order; a type that is not an enum, such as int, throws
            // ArgumentException.
            Assert.Equal(new[] { RecurrenceType.None, RecurrenceType.Daily, RecurrenceType.Weekly, RecurrenceType.Monthly }, EnumHelper.GetValues<RecurrenceType>());
            Assert.Equal(3, EnumHelper.GetValues(typeof(ReminderType)).Length);
            Assert.Throws<ArgumentException>(() => EnumHelper.GetValues<int>());

            var converter = new RemoveLineBreaksConverter();
            // Environment.NewLine and a bare "\n" each become one space; an input that is not a
            // string gives null.
            Assert.Equal("a b c", converter.Convert("a" + Environment.NewLine + "b\nc", typeof(string), null, null));
            Assert.Null(converter.Convert(5, typeof(string), null, null));

            object executed = null;
            bool changed = false;
            // Execute passes its argument to the first delegate, and CanExecute asks the second
            // one. UpdateCanExecuteCommand raises CanExecuteChanged, and a null execute delegate
            // is refused with ArgumentNullException.
            var command = new RelayCommand(x => executed = x, x => x != null);
            command.CanExecuteChanged += (s, e) => changed = true;
            command.Execute("go");
            command.UpdateCanExecuteCommand();
            Assert.Equal("go", executed);
            Assert.True(changed);
            Assert.False(command.CanExecute(null));
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null));
        }
    }
}
