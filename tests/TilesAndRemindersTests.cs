/*
 * Checks how the assistant app turns saved reminders into phone alerts and tile counts, and what
 * it cleans up on a restart. `Start` runs the app's bootstrapper, and `Get` resolves its reminder
 * manager. The alerts are then inspected directly through `ScheduledActionService` and
 * `ShellTile`.
 */
using System;
using System.Linq;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Xunit;
using PhoneReminder = Microsoft.Phone.Scheduler.Reminder;

namespace Veldenor.Tests
{
    /// <summary>
    /// The reminder and tile rules, through the MyPersonalAssistant app's own store, uri builder
    /// and tile updater as its bootstrapper joins them.
    /// </summary>
    public class TilesAndRemindersTests : TestPhone
    {
        private const string App = "Veldenor.MyPersonalAssistant.App";

        [Fact]
        public void SaveSchedulesActiveFutureRemindersAndEditReplacesTheAlert()
        {
            Start(App);
            var manager = Get<IPersonalAssistantReminderManager>();
            var soon = DateTime.Now.AddHours(1);
            var edited = new RegularReminder { Description = "one", Scheduled = soon, IsActive = true };
            manager.SaveReminder(edited);
            manager.SaveReminder(new RegularReminder { Description = "two", Scheduled = soon });
            // Only "one" is both active and in the future; "two" is never set active, and "three"
            // began an hour ago. So exactly one alert is expected.
            manager.SaveReminder(new RegularReminder { Description = "three", Scheduled = DateTime.Now.AddHours(-1), IsActive = true });

            var alert = ScheduledActionService.GetActions<PhoneReminder>().Single();
            // The alert's name is the reminder's Id as a string, its content is the description,
            // and it begins at the scheduled time.
            Assert.Equal((edited.Id.ToString(), edited.Title, "one", soon), (alert.Name, alert.Title, alert.Content, alert.BeginTime));
            // Opening the alert leads to the home view with the reminder's Id as
            // `InitialReminderId`.
            Assert.Equal("/Veldenor.MyPersonalAssistant.UI;component/Views/HomeView.xaml?InitialReminderId=" + edited.Id, alert.NavigationUri.OriginalString);
            Assert.Equal(1, ShellTile.ActiveTiles.First().Count);

            edited.Description = "edited";
            manager.SaveReminder(edited);
            // Saving the same reminder again replaces its alert rather than adding a second one,
            // as `Single` shows.
            Assert.Equal("edited", ScheduledActionService.GetActions<PhoneReminder>().Single().Content);

            edited.IsActive = false;
            manager.SaveReminder(edited);
            // Saving a deactivated reminder removes its alert.
            Assert.Empty(ScheduledActionService.GetActions<PhoneReminder>());
        }

        [Fact]
        public void ARestartCleansOnlyExpiredAlertsAndKeepsTheOneAgent()
        {
            Start(App);
            Close();
            var past = DateTime.Now.AddMinutes(-5);
            // "old" is a past one-off alert, "daily" is past but recurring, and "later" is still
            // ahead; all are added while the app is closed.
            ScheduledActionService.Add(new PhoneReminder("old") { BeginTime = past });
            ScheduledActionService.Add(new PhoneReminder("daily") { BeginTime = past, RecurrenceType = RecurrenceInterval.Daily });
            ScheduledActionService.Add(new PhoneReminder("later") { BeginTime = DateTime.Now.AddHours(1) });

            Start(App);

            // On the next start only the expired one-off alert is removed. A periodic task is
            // registered under the name "PeriodicAgent".
            Assert.Equal(new[] { "daily", "later" }, ScheduledActionService.GetActions<PhoneReminder>().Select(x => x.Name));
            Assert.IsType<PeriodicTask>(ScheduledActionService.Find("PeriodicAgent"));
        }
    }
}
