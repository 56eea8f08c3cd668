/*
 * Drives the home page, a conductor that holds two reminder-list screens and shows one at a time.
 * It also opens the add, settings, about and detail pages. The constructor loads settings and
 * wires two events: a settings change resyncs the automatic reminders through the reminder
 * manager, and a change in those reminders refreshes the visible list. On initialization it
 * updates the tile environment, starts the agent, syncs auto reminders and initializes licensing.
 * Two int properties set from outside turn into navigation to a reminder's details page or to an
 * edit page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Phone.Tasks;
using Veldenor.Infra.Reminders.Logic;
using Veldenor.Infra.Reminders.UILogic;
using Veldenor.Infra.UI.Controls.ActionChooser;
using Veldenor.Infra.UILogic;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Model;
using Veldenor.Infra.UILogic.Services;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Models;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderLists;
using Veldenor.Infra.UI.ViewModels;
using System.Threading;
using System.Threading.Tasks;
namespace Veldenor.MyPersonalAssistant.UI.ViewModels
{
    public class HomeViewModel : Conductor<IScreen>.Collection.OneActive, IInitialReminderViewModel
    {
        public HomeViewModel(IPersonalAssistantReminderManager reminderManager, IReminderTileUpdater tileUpdater, INavigationService navigationService, ShowActiveRemindersViewModel activeViewModel, ShowInactiveRemindersViewModel inactiveViewModel, ISettingsProvider<PersonalAssistantSettings> settingsProvider, ILicensingService licensingService, IUserFeedbackService feedbackService, IEventAggregator eventAggregator)
        {
            _reminderManager = reminderManager;
            _tileUpdater = tileUpdater;
            _navigationService = navigationService;
            _activeViewModel = activeViewModel;
            _licensingService = licensingService;
            _feedbackService = feedbackService;
            _eventAggregator = eventAggregator;

            // Settings are loaded once here. The handler ignores which property changed, so every
            // change to this instance triggers a resync, including the live-tile flags.
            _settings = settingsProvider.LoadSettings();
            _settings.PropertyChanged += SettingsPropertyChanged;
            reminderManager.AutoRemindersChanged += ReminderManagerAutoRemindersChanged;

            // The order in Items fixes the tab order: active first, inactive second. The inactive
            // screen is kept only in Items, not in a field.
            activeViewModel.DisplayName = "active";
            Items.Add(activeViewModel);
            inactiveViewModel.DisplayName = "inactive";
            Items.Add(inactiveViewModel);
        }

        /// <summary>
        /// Setting a new id navigates straight away to that reminder's details page. Because of the
        /// change check, setting the same id again does nothing, and neither does setting 0 while
        /// the field still holds its initial 0.
        /// </summary>
        public int InitialReminderId
        {
            get { return _initialReminderId; }
            set
            {
                if (_initialReminderId != value)
                {
                    _initialReminderId = value;
                    NavigateToInitialReminderId(value);
                }
            }
        }

        /// <summary>
        /// Like InitialReminderId, this navigates only when the value changes. The int is mapped
        /// through AddReminderType in NavigateToInitialReminderType.
        /// </summary>
        public int InitialAddReminderType
        {
            get { return _initialReminderType; }
            set
            {
                if (_initialReminderType != value)
                {
                    _initialReminderType = value;
                    NavigateToInitialReminderType(value);
                }
            }
        }

        public void AddReminder()
        {
            var licenseType = _licensingService.LicenseType;
            // Licence gate. If the licence is not Paid and the active tab already has 3 or more
            // items, the buy prompt appears and the method returns without offering reminder
            // types; with 2 items the chooser opens. The count is of child view models as of the
            // active tab's last refresh.
            if (licenseType != LicenseType.Paid && _activeViewModel.Items.Count >= 3)
            {
                _feedbackService.RequestFeedback(licenseType.ToString().ToLower() + " version", "in the trial version you can only have up to 3 active reminders, please buy the full version to add more reminders")
                    .AddDefaultOption("cancel", () => AuditHelper.LogEvent("User tried to add more than one 3 active reminders on the trial version version, but chose to ignore")).AddOption("buy", () =>
                                                                                                           {
                                                                                                               // Buying is handed off through the event aggregator
                                                                                                               // as a MarketplaceDetailTask request, pointed at the
                                                                                                               // paid product id.
                                                                                                               _eventAggregator.RequestTask<MarketplaceDetailTask>(x => x.ContentIdentifier = _licensingService.PaidProductId);
                                       AuditHelper.LogEvent("User tried to add more than one 3 active reminders on the trial version version, and chose to try and buy");
                                                                                                           })
                    .Show();
                return;
            }

            // The chooser offers regular and call reminders, and each command navigates first and
            // then logs.
            var actions = new List<ActionChooserCommand>();
            actions.Add(new ActionChooserCommand("regular reminder", () =>
                                                                         {
                                                                        _navigationService.UriFor<EditRegularReminderViewModel>().Navigate();
                                                                        AuditHelper.LogEvent("Adding regular reminder");
                                                                         }));
            actions.Add(new ActionChooserCommand("call reminder", () =>
                                                                      {
                                                                      _navigationService.UriFor<EditCallReminderViewModel>().Navigate();
                                                                      AuditHelper.LogEvent("Adding call reminder");
                                                                      }));
            ActionChooser.Show(actions);
        }

        public void ModifySettings()
        {
            _navigationService.UriFor<SettingsViewModel>().Navigate();
            AuditHelper.LogEvent("Show settings");
        }

        public void ShowInfo()
        {
            _navigationService.UriFor<AboutViewModel>().Navigate();
            AuditHelper.LogEvent("Show app info");
        }

        /// <summary>
        /// Runs after the base conductor has initialized. The steps run in this order: tile
        /// environment, reminder agent, auto-reminder sync, then licensing.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            _tileUpdater.UpdateEnvironment();
            _reminderManager.StartAgent();
            _reminderManager.SyncAutoReminders();
            _licensingService.Initialize();
        }

        /// <summary>
        /// The id is looked up as a base Reminder, and an unknown id (null) navigates nowhere. The
        /// three type tests are separate ifs, so a reminder that matches none of them leaves the
        /// home page in place. A match passes the id on as the details page's ReminderId.
        /// </summary>
        private void NavigateToInitialReminderId(int reminderId)
        {
            var reminder = _reminderManager.GetReminder<Reminder>(reminderId);
            if (reminder != null)
            {
                if (reminder is RegularReminder)
                    _navigationService.UriFor<ShowRegularReminderDetailsViewModel>().WithParam<int>(x => x.ReminderId, reminderId).Navigate();
                if (reminder is CallReminder)
                    _navigationService.UriFor<ShowCallReminderDetailsViewModel>().WithParam<int>(x => x.ReminderId, reminderId).Navigate();
                if (reminder is BirthdayReminder)
                    _navigationService.UriFor<ShowBirthdayReminderDetailsViewModel>().WithParam<int>(x => x.ReminderId, reminderId).Navigate();
            }
        }

        /// <summary>
        /// Only the RegularReminder and CallReminder values of AddReminderType navigate, and any
        /// other value is ignored silently.
        /// </summary>
        private void NavigateToInitialReminderType(int reminderType)
        {
            switch (reminderType)
            {
                case (int)AddReminderType.RegularReminder:
                    _navigationService.UriFor<EditRegularReminderViewModel>().Navigate();
                    break;

                case (int)AddReminderType.CallReminder:
                    _navigationService.UriFor<EditCallReminderViewModel>().Navigate();
                    break;
            }
        }

        private void SettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _reminderManager.SyncAutoReminders();
        }

        private void ReminderManagerAutoRemindersChanged(object sender, EventArgs e)
        {
            // Only the tab currently shown is refreshed, and a null ActiveItem is skipped. The
            // cast requires every conducted item to derive from ShowRemindersViewModelBase; any
            // other item type throws InvalidCastException.
            if (ActiveItem != null)
                ((ShowRemindersViewModelBase)ActiveItem).RefreshReminders();
        }

        private readonly IPersonalAssistantReminderManager _reminderManager;
        private readonly IReminderTileUpdater _tileUpdater;
        private readonly INavigationService _navigationService;
        private readonly ShowActiveRemindersViewModel _activeViewModel;
        private readonly ILicensingService _licensingService;
        private readonly IUserFeedbackService _feedbackService;
        private readonly IEventAggregator _eventAggregator;
        private readonly PersonalAssistantSettings _settings;
        /// <summary>
        /// Both fields start at 0, and the setters above compare new values against them.
        /// </summary>
        private int _initialReminderId;
        private int _initialReminderType;
    }
}
