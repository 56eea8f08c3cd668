/*
 * xUnit tests that drive the personal assistant app as a user would, through the TestPhone base.
 * Start launches the app, optionally at a URI, and Page and Frame give the shown view model and
 * frame. Choose answers the open dialog. Each test then checks the app's reminder store, the
 * phone's scheduled reminders and tiles, or lines in PhoneHost.Log. Several tests close the app
 * and start it again at a URI taken from a tile or a system reminder, which shows that those URIs
 * open the right page.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Veldenor.Infra.Reminders.Data;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Persistence;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderLists;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder;
using WindowsPhone.Host;
using Xunit;
using Reminder = Veldenor.MyPersonalAssistant.Model.Reminder;

namespace Veldenor.Tests
{
    public class PersonalAssistantTests : TestPhone
    {
        /// <summary>
        /// The app's folder and assembly name, passed to Start.
        /// </summary>
        private const string App = "Veldenor.MyPersonalAssistant.App";

        /// <summary>
        /// Casts the shown page's view model, so it is valid only while the home page is shown.
        /// </summary>
        private static HomeViewModel Home
        {
            get { return (HomeViewModel)Page; }
        }

        /// <summary>
        /// Resolved from the running app's container on every use, so it always reflects the
        /// current app instance.
        /// </summary>
        private static IReminderObjectStore<Reminder> Store
        {
            get { return Get<IReminderObjectStore<Reminder>>(); }
        }

        /// <summary>
        /// Opens the add dialog, picks the regular kind, fills the edit page and saves. A valid
        /// save returns to the home page, which the callers rely on when they call Home again.
        /// </summary>
        private static void AddRegularReminder(string description, DateTime scheduled)
        {
            Home.AddReminder();
            Choose("regular reminder");
            var edit = (EditRegularReminderViewModel)Page;
            edit.Reminder.Description = description;
            edit.Reminder.Scheduled = scheduled;
            edit.SaveReminder();
        }

        [Fact]
        public void AddedReminderIsStoredListedAndScheduled()
        {
            Start(App);
            AddRegularReminder("buy milk", DateTime.Now.AddDays(1));
            var reminder = Store.Reminders.Single();
            Assert.Equal("buy milk", ((RegularReminder)reminder).Description);
            // Assert.Same shows that the active list wraps the very instance kept in the store,
            // not a copy.
            Assert.Same(reminder, ((ShowSingleReminderViewModelBase)((ShowActiveRemindersViewModel)Home.ActiveItem).Items.Single()).Reminder);
            // The system reminder is found under the reminder's Id as a string, and its content is
            // the description.
            Assert.Equal("buy milk", ((Microsoft.Phone.Scheduler.Reminder)ScheduledActionService.Find(reminder.Id.ToString())).Content);
        }

        [Fact]
        public void InvalidReminderStaysOnThePageAndIsNotStored()
        {
            Start(App);
            // An empty description is refused with a message box, and the edit page stays.
            AddRegularReminder("", DateTime.Now.AddDays(1));
            Assert.IsType<EditRegularReminderViewModel>(Page);
            Assert.Contains("MessageBox: Description must not be empty", PhoneHost.Log);
            // The back key leaves the edit page without saving, so the next add starts from home
            // again.
            Frame.PressBackKey();
            AddRegularReminder("call back", DateTime.Now.AddDays(-1));
            Assert.IsType<EditRegularReminderViewModel>(Page);
            Assert.Contains("MessageBox: Schedule for the reminder occures in the past", PhoneHost.Log);
            // Neither refused reminder, the empty one or the one in the past, reached the store.
            Assert.Empty(Store.Reminders);
        }

        [Fact]
        public void LeavingAnEditWithoutSavingKeepsTheStoredReminder()
        {
            Start(App);
            // The edit page works on a copy: leaving it with the back key, without saving, leaves
            // "buy milk" in the stored reminder and on the details page.
            AddRegularReminder("buy milk", DateTime.Now.AddDays(1));
            ((ShowSingleReminderViewModelBase)((ShowActiveRemindersViewModel)Home.ActiveItem).Items.Single()).ShowReminderDetails();
            ((ShowRegularReminderDetailsViewModel)Page).EditReminder();
            ((EditRegularReminderViewModel)Page).Reminder.Description = "buy bread";
            Frame.PressBackKey();
            Assert.Equal("buy milk", ((ShowRegularReminderDetailsViewModel)Page).Reminder.Description);
        }

        [Fact]
        public void CallReminderTakesTheContactsNameAndFirstNumberAndCallsFromDetails()
        {
            PhoneHost.ContactsFile = Path.Combine(PhoneHost.StorageRoot, "contacts.txt");
            Directory.CreateDirectory(PhoneHost.StorageRoot);
            // One contact with two numbers, separated by a comma, each given as kind and number.
            File.WriteAllText(PhoneHost.ContactsFile, "Ann Lee;mobile:555 1234,home:555 9876\n");
            Start(App);
            Home.AddReminder();
            Choose("call reminder");
            var edit = (EditCallReminderViewModel)Page;
            edit.Contact = edit.AllContacts.Single();
            edit.Reminder.Scheduled = DateTime.Now.AddHours(2);
            edit.SaveReminder();
            var reminder = (CallReminder)Store.Reminders.Single();
            Assert.Equal("Ann Lee", reminder.ContactName);
            // The reminder takes the contact's name and its first number.
            Assert.Equal("555 1234", reminder.ContactNumber);

            // Opening the system reminder shows its details; a contact with two numbers asks which.
            Close();
            // Restarting at the system reminder's NavigationUri opens that reminder's details
            // page.
            Start(App, ScheduledActionService.GetActions<Microsoft.Phone.Scheduler.Reminder>().Single().NavigationUri.OriginalString);
            ((ShowCallReminderDetailsViewModel)Page).Call();
            // Choice texts are the number's kind, capitalized, followed by the number.
            Choose("Home 555 9876");
            Assert.Contains("launched PhoneCallTask DisplayName=Ann Lee PhoneNumber=555 9876", PhoneHost.Log);
        }

        [Fact]
        public void BirthdayRemindersAreSyncedFromContactsAndTheirEditPageOpens()
        {
            // Bo's birthday falls 10 days from today and Cy's three months from today; Di has
            // none.
            var birthday = DateTime.Today.AddDays(10).AddYears(-30);
            PhoneHost.ContactsFile = Path.Combine(PhoneHost.StorageRoot, "contacts.txt");
            Directory.CreateDirectory(PhoneHost.StorageRoot);
            File.WriteAllText(PhoneHost.ContactsFile,
                "Di;mobile:3\nBo;mobile:1;" + birthday.ToString("yyyy-MM-dd") + "\nCy;mobile:2;" + DateTime.Today.AddMonths(3).ToString("yyyy-MM-dd") + "\n");
            Start(App);
            // A manual birthday reminder for Di, not flagged as automatic.
            Store.SaveReminder(new BirthdayReminder { ContactName = "Di", Scheduled = DateTime.Now.AddDays(5), IsActive = true });
            Home.ModifySettings();
            var settings = (SettingsViewModel)Page;
            settings.NumDaysBeforeBirthdayReminders = 2;
            settings.AutoCreateBirthdayReminders = true;
            Get<IPersonalAssistantReminderManager>().SyncAutoReminders();
            var synced = Store.Reminders.OfType<BirthdayReminder>().Single(x => x.IsAutomatic == true);
            Assert.Equal("Bo", synced.ContactName);
            // Two days before a birthday 10 days away is day 8, at 9:00. Only Bo gets an automatic
            // reminder; Cy's birthday, three months off, gets none.
            Assert.Equal(DateTime.Today.AddDays(8).AddHours(9), synced.Scheduled);

            settings.AutoCreateBirthdayReminders = false;
            // Turning automatic reminders off removes the synced one and keeps the manual reminder
            // for Di.
            Assert.Equal("Di", Store.Reminders.OfType<BirthdayReminder>().Single().ContactName);

            Frame.PressBackKey();
            Close();
            // The InitialReminderId query on the home view opens the details of that reminder at
            // start.
            Start(App, "/Veldenor.MyPersonalAssistant.UI;component/Views/HomeView.xaml?InitialReminderId=" + Store.Reminders.Single().Id);
            ((ShowBirthdayReminderDetailsViewModel)Page).EditReminder();
            Assert.Equal("Di", ((EditBirthdayReminderViewModel)Page).Reminder.ContactName);
        }

        [Fact]
        public void SettingsPinAndUnpinTheAddTilesWhichOpenTheirEditPages()
        {
            Start(App);
            Home.ModifySettings();
            var settings = (SettingsViewModel)Page;
            settings.ShowRegularReminderLiveTile = true;
            settings.ShowCallReminderLiveTile = true;
            settings.ShowCallReminderLiveTile = false;
            // Turning the call tile off a second time changes nothing. That leaves the app tile
            // and the regular reminder tile, the latter last.
            settings.ShowCallReminderLiveTile = false;
            var tile = ShellTile.ActiveTiles.Last();
            Assert.Equal(2, ShellTile.ActiveTiles.Count());
            Assert.Equal("Regular reminder", tile.Title);
            Close();

            // Starting at the tile's URI opens the regular edit page, and the back key then
            // reaches home.
            Start(App, tile.NavigationUri.OriginalString);
            Assert.IsType<EditRegularReminderViewModel>(Page);
            Frame.PressBackKey();
            Assert.IsType<HomeViewModel>(Page);
        }

        [Fact]
        public void UnpaidLicenceOffersToBuyFromTheFourthActiveReminder()
        {
            Start(App);
            for (int i = 0; i < 3; i++)
            {
                AddRegularReminder("task " + i, DateTime.Now.AddDays(1));
            }

            // After three active reminders, the fourth add offers only "cancel" and "buy"; "buy"
            // launches the marketplace detail task.
            Home.AddReminder();
            Assert.Equal(new[] { "cancel", "buy" }, Choices());
            Choose("buy");
            Assert.Contains("launched MarketplaceDetailTask ContentIdentifier=YOUR-PAID-PRODUCT-ID", PhoneHost.Log);
        }

        [Fact]
        public void AnEditIsKeptInPhoneStateForTheEditPageOfARestartedApp()
        {
            Start(App);
            Home.AddReminder();
            Choose("regular reminder");
            ((EditRegularReminderViewModel)Page).Reminder.Description = "water plants";
            // Deactivating makes the app keep the unsaved edit in the phone state.
            PhoneApplicationService.Current.RaiseDeactivated();

            // The phone ended the suspended app: a new view model of the page gets the edit back.
            var edit = Get<EditRegularReminderViewModel>();
            var storage = new EditRegularReminderViewModelStorage();
            storage.Configure();
            storage.Restore(edit, PhoneApplicationService.Current.State);
            Assert.Equal("water plants", edit.Reminder?.Description);
        }

        [Fact]
        public void ListRefreshKeepsRemindersAndItemsAligned()
        {
            Start(App);
            var list = (ShowActiveRemindersViewModel)Home.ActiveItem;
            var manager = Get<IPersonalAssistantReminderManager>();
            var late = new RegularReminder { Description = "late", Scheduled = DateTime.Now.AddDays(3), IsActive = true };
            var early = new RegularReminder { Description = "early", Scheduled = DateTime.Now.AddDays(1), IsActive = true };
            manager.SaveReminder(late);
            // The list is refreshed between saves, so the second refresh has to insert into an
            // already filled list.
            list.RefreshReminders();
            manager.SaveReminder(early);
            manager.SaveReminder(new RegularReminder { Description = "done", Scheduled = DateTime.Now.AddDays(2) });
            list.RefreshReminders();
            // Items follow the schedule, with the one due in 1 day before the one due in 3 days,
            // and the inactive "done" reminder is left out.
            Assert.Equal(new Reminder[] { early, late }, list.Items.Cast<ShowSingleReminderViewModelBase>().Select(x => x.Reminder));
            manager.DeleteReminder(early);
            list.RefreshReminders();
            // A delete followed by a refresh drops its item and keeps the rest.
            Assert.Equal(new Reminder[] { late }, list.Items.Cast<ShowSingleReminderViewModelBase>().Select(x => x.Reminder));
        }

        [Fact]
        public void AgentCountsTheDueRemindersOnTheAppTile()
        {
            Start(App);
            // Only the active reminder that is already due counts; the inactive one and the one
            // due tomorrow do not.
            Store.SaveReminder(new RegularReminder { Description = "due", Scheduled = DateTime.Now.AddMinutes(-5), IsActive = true });
            Store.SaveReminder(new RegularReminder { Description = "done", Scheduled = DateTime.Now.AddMinutes(-5) });
            Store.SaveReminder(new RegularReminder { Description = "later", Scheduled = DateTime.Now.AddDays(1), IsActive = true });
            Assert.True(AgentHost.Run().IsCompleted);
            // The first tile is the app tile, and the agent sets its count to 1.
            Assert.Equal(1, ShellTile.ActiveTiles.First().Count);
        }
    }
}
