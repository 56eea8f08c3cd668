/*
 * Exercises the location-logging app: the first-run consent question, the main page's lookup of a
 * logged position for a chosen time, the settings page that switches location off, and the
 * background agent run through `AgentHost`. `PhoneHost.GpsPosition` sets the simulated reading as
 * "latitude,longitude". Logs are written straight into the app's `IObjectStore<LocationLog>` to
 * shape the lookups.
 */
using System;
using System.Linq;
using Veldenor.Infra.Data.ObjectStores;
using Veldenor.Infra.UILogic.Services;
using Veldenor.WhereWasI.Model;
using Veldenor.WhereWasI.UI.Models;
using Veldenor.WhereWasI.UI.ViewModels;
using WindowsPhone.Host;
using Xunit;

namespace Veldenor.Tests
{
    public class WhereWasITests : TestPhone
    {
        private const string App = "Veldenor.WhereWasI.App";

        [Fact]
        public void MainPageShowsTheNewestLogAtOrBeforeThePickedTime()
        {
            PhoneHost.GpsPosition = "52.37,4.89";
            Start(App);
            // Before the first-run question is answered, there is no location.
            Assert.Null(((MainViewModel)Page).Location);
            // Answering "yes" logs the current reading, whose longitude 4.89 the main page then
            // shows with no message.
            Choose("yes");
            var main = (MainViewModel)Page;
            Assert.Equal(4.89, main.Location.Longitude);
            Assert.Null(main.Message);

            var store = Get<IObjectStore<LocationLog>>();
            store.AddObject(new LocationLog { Latitude = 1, Longitude = 2, Created = DateTime.Now.AddDays(-3) });
            store.SubmitChanges();
            // The reading logged at start is newer than one hour ago. So the newest log at or
            // before that time is the three-day-old one, which also brings the staleness message.
            main.RequestedDateTime = DateTime.Now.AddHours(-1);
            Assert.Equal(1, main.Location.Latitude);
            Assert.Equal("this location data is more than one day old", main.Message);

            // Four days back, every log is later than the picked time.
            main.RequestedDateTime = DateTime.Now.AddDays(-4);
            Assert.Null(main.Location);
            Assert.Equal("no location data logged before this date", main.Message);

            // A future time is rejected before any lookup, leaving no location.
            main.RequestedDateTime = DateTime.Now.AddDays(1);
            Assert.Null(main.Location);
            Assert.Equal("the given date and time occur in the future", main.Message);
        }

        [Fact]
        public void FirstRunQuestionIsAskedOnceAndTheSettingsPageTurnsLocationOff()
        {
            Start(App);
            Choose("yes");
            Assert.True(Get<ISettingsProvider<WhereWasISettings>>().LoadSettings().IsLocationEnabled);

            ((MainViewModel)Page).ShowSettings();
            var settings = (SettingsViewModel)Page;
            Assert.True(settings.IsLocationEnabled);
            settings.IsLocationEnabled = false;
            // After leaving the settings page and restarting, the question is not asked again and
            // the stored setting reads false.
            Frame.PressBackKey();
            Close();

            Start(App);
            Assert.Empty(Choices());
            Assert.False(Get<ISettingsProvider<WhereWasISettings>>().LoadSettings().IsLocationEnabled);
        }

        [Fact]
        public void AgentLogsAReadingOnlyWhileLocationIsAllowed()
        {
            PhoneHost.GpsPosition = "1,1";
            Start(App);
            // Answering "no" keeps location off, so the "1,1" reading is never logged.
            Choose("no");
            var store = Get<IObjectStore<LocationLog>>();
            PhoneHost.GpsPosition = "2,2";
            Assert.True(AgentHost.Run().IsCompleted);
            // With location off, the agent run still completes but stores nothing.
            Assert.Empty(store.AllObjects);

            ((MainViewModel)Page).ShowSettings();
            ((SettingsViewModel)Page).IsLocationEnabled = true;
            Assert.True(AgentHost.Run().IsCompleted);
            // After location is switched on in settings, the next agent run logs the current "2,2"
            // reading.
            Assert.Equal(2, store.GetObjects(x => x.Latitude == 2).Single().Longitude);
        }
    }
}
