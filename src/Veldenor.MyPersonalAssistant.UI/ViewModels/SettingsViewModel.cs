/*
 * Settings screen view model that exposes the stored personal-assistant settings as bindable
 * properties. Each setter writes into the one settings object loaded at construction. The
 * constructor's PropertyChanged subscription saves that whole object whenever it reports a change.
 * The two tile toggles also pin or unpin the matching reminder-type tile at once, and the toggles
 * write audit log entries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using Caliburn.Micro;
using Veldenor.Infra.Tiles.Logic;
using Veldenor.Infra.Reminders.Logic;
using Veldenor.Infra.Reminders.UILogic;
using Veldenor.Infra.UILogic.Services;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Models;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels
{
    public class SettingsViewModel : Screen
    {
        private readonly ISettingsProvider<PersonalAssistantSettings> _settingsProvider;
        private readonly IAdvancedTileUpdater _tileUpdater;
        private readonly IReminderUriBuilder<Reminder> _uriBuilder;
        private readonly PersonalAssistantSettings _settings;

        public SettingsViewModel(ISettingsProvider<PersonalAssistantSettings> settingsProvider, IAdvancedTileUpdater tileUpdater, IReminderUriBuilder<Reminder> uriBuilder)
        {
            _settingsProvider = settingsProvider;
            _tileUpdater = tileUpdater;
            _uriBuilder = uriBuilder;

            _settings = settingsProvider.LoadSettings();
            // Persistence depends on this handler. A setter only changes the object, and nothing
            // is saved unless the object raises PropertyChanged.
            _settings.PropertyChanged += SettingsPropertyChanged;

            // Fixed choices for the days-before offset: zero to three days.
            PossibleNumDaysBeforeBirthdayReminders = new List<int>{ 0, 1, 2, 3 };
        }

        public bool AutoCreateBirthdayReminders
        {
            get { return _settings.AutoCreateBirthdayReminders; }
            set
            {
                _settings.AutoCreateBirthdayReminders = value;
                AuditHelper.LogEvent("User chose to " + (value ? "enable" : "disable") + " auto birthday reminders");
            }
        }

        public int NumDaysBeforeBirthdayReminders
        {
            get { return _settings.NumDaysBeforeBirthdayReminders; }
            set {  _settings.NumDaysBeforeBirthdayReminders = value; }
        }

        public IEnumerable<int> PossibleNumDaysBeforeBirthdayReminders { get; private set; }

        public bool ShowRegularReminderLiveTile
        {
            get { return _settings.ShowRegularReminderLiveTile; }
            set
            {
                _settings.ShowRegularReminderLiveTile = value;
                // The reminder type's int value selects which tile URI the builder returns.
                SetLiveTileVisibility((int) ReminderType.Default, value, "Regular reminder");
            }
        }

        public bool ShowCallReminderLiveTile
        {
            get { return _settings.ShowCallReminderLiveTile; }
            set
            {
                _settings.ShowCallReminderLiveTile = value;
                SetLiveTileVisibility((int)ReminderType.Call, value, "Call reminder");
            }
        }

        private void SettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _settingsProvider.SaveSettings(_settings);
        }

        private void SetLiveTileVisibility(int reminderType, bool shouldBeVisible, string title)
        {
            var tileUri = _uriBuilder.Build(reminderType);

            // A tile is added only when missing and removed only when present, so setting the same
            // value twice changes nothing and logs nothing.
            if (shouldBeVisible && !_tileUpdater.DoesTileExist(tileUri))
            {
                // Relative URI to the tile image bundled with the app.
                var tileImage = new Uri("/Resources/AddReminderTile.png", UriKind.Relative);
                _tileUpdater.AddTile(tileUri, title, tileImage);
                AuditHelper.LogEvent("User chose to add a new " + title +" tile");
            }

            if (!shouldBeVisible && _tileUpdater.DoesTileExist(tileUri))
            {
                _tileUpdater.RemoveTile(tileUri);
                AuditHelper.LogEvent("User chose to remove the " + title + " tile");
            }
        }
    }
}
