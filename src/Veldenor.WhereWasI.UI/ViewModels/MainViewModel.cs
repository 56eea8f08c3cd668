/*
 * Shows where the phone was at a date and time the user picks. The view model reads the stored
 * location logs and moves the map to the newest entry at or before that time. The constructor
 * loads one settings instance and saves it on every property change. OnInitializeAsync refreshes
 * the current location if allowed, asks for permission on the first run, and re-registers the
 * background agent. It ends by setting RequestedDateTime to now. That setter drives UpdateMap, so
 * every change of the requested time re-queries the store.
 */
using System;
using System.ComponentModel;
using System.Device.Location;
using System.Linq;
using Caliburn.Micro;
using Microsoft.Phone.Scheduler;
using Veldenor.Infra.Data.ObjectStores;
using Veldenor.Infra.DM;
using Veldenor.Infra.UI.Models;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Services;
using Veldenor.WhereWasI.Logic;
using Veldenor.WhereWasI.Model;
using Veldenor.WhereWasI.UI.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Veldenor.WhereWasI.UI.ViewModels
{
    public class MainViewModel : MapViewModelBase
    {
        /// <summary>
        /// Zoom used when there is no location to show; MaxZoomIn is used when a logged point is
        /// found.
        /// </summary>
        private const double MaxZoomOut = 1;
        private const double MaxZoomIn = 14;

        private readonly ISettingsProvider<WhereWasISettings> _settingsProvider;
        private readonly IUserFeedbackService _userFeedbackService;
        private readonly INavigationService _navigationService;
        private readonly IRatingService _ratingService;

        /// <summary>
        /// Single settings instance shared with the first-run prompt and the base class through the
        /// Settings override; SettingsPropertyChanged writes it back through _settingsProvider.
        /// </summary>
        private readonly WhereWasISettings _settings;
        private readonly IObjectStore<LocationLog> _objectStore;
        private readonly ILocationUpdater _locationUpdater;

        private DateTime _requestedDateTime;
        private DateTime _actualDateTime;
        private string _message;

        public MainViewModel(
            ISettingsProvider<WhereWasISettings> settingsProvider,
            IUserFeedbackService userFeedbackService,
            INavigationService navigationService,
            IRatingService ratingService,
            IObjectStore<LocationLog> objectStore,
            ILocationUpdater locationUpdater)
        {
            _settingsProvider = settingsProvider;
            _userFeedbackService = userFeedbackService;
            _navigationService = navigationService;
            _ratingService = ratingService;

            _objectStore = objectStore;
            _locationUpdater = locationUpdater;

            _settings = _settingsProvider.LoadSettings();
            // Subscribing here means any later change, such as clearing IsFirstTime in the
            // first-run prompt, is persisted at once.
            _settings.PropertyChanged += SettingsPropertyChanged;
        }

        public DateTime RequestedDateTime
        {
            get { return _requestedDateTime; }
            set
            {
                // There is no equality check, so assigning the same value still raises the
                // notification and reruns the store query in UpdateMap.
                _requestedDateTime = value;
                NotifyOfPropertyChange(() => RequestedDateTime);

                UpdateMap();
            }
        }

        public DateTime ActualDateTime
        {
            get { return _actualDateTime; }
            set
            {
                _actualDateTime = value;
                NotifyOfPropertyChange(() => ActualDateTime);
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }

        public void ShowSettings()
        {
            _navigationService.UriFor<SettingsViewModel>().Navigate();
        }

        public void ShowAbout()
        {
            _navigationService.UriFor<AboutViewModel>().Navigate();
        }

        public void RateApp()
        {
            AuditHelper.LogEvent("User requested to rate this app");
            _ratingService.RateApp();
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // The location is read only while the user allows it. The callback moves the map to now
            // once the current location has been stored, so the new entry is not filtered out.
            if (_settings.IsLocationEnabled)
            {
                _locationUpdater.UpdateLocation(() => RequestedDateTime = DateTime.Now);
            }

            // Both options clear IsFirstTime, so once the settings are saved the prompt is not
            // offered again whichever answer is given.
            if (_settings.IsFirstTime)
            {
                _userFeedbackService.RequestFeedback(
                    "Share your location",
                    "This app can be used to see your location at some point in the past. "
                    + Environment.NewLine
                    + "It runs in the background and saves your location every 30 minutes."
                    + Environment.NewLine
                    + "Later on you can open the app and choose a specific date and time - your historic location will be shown on the map."
                    + Environment.NewLine
                    + "The location of your phone will not be used for any purpose other than showing it on the map. "
                    + Environment.NewLine
                    + Environment.NewLine
                    + "Do you allow this app to find your phone's location?")
                    .AddOption("yes", () =>
                    {
                        _settings.IsFirstTime = false;
                        _settings.IsLocationEnabled = true;
                        // Same refresh as in the enabled case above, now that the user has just
                        // granted permission.
                        _locationUpdater.UpdateLocation(() => RequestedDateTime = DateTime.Now);
                        AuditHelper.LogEvent("User chose to enable location services on the first time");
                    })
                    .AddOption("no", () =>
                    {
                        _settings.IsFirstTime = false;
                        AuditHelper.LogEvent("User chose to skip enabling location services on the first time");
                    })
                    .Show();
            }

            _ratingService.Initialize();

            StartAgent();

            // Runs even when a location refresh is pending; the refresh callback sets the time
            // again later so that the newly stored entry is picked up.
            RequestedDateTime = DateTime.Now;
        }

        protected override LocationSettingsBase Settings { get { return _settings; } }

        private void StartAgent()
        {
            // The agent is looked up by name and, if present, removed before a fresh one is added.
            // Add then does not meet an existing task with the same name. A failed removal is only
            // logged, and the add is still attempted.
            var periodicTask = ScheduledActionService.Find("PeriodicAgent") as PeriodicTask;

            if (periodicTask != null)
            {
                try
                {
                    ScheduledActionService.Remove("PeriodicAgent");
                }
                catch (Exception e)
                {
                    AuditHelper.LogError("Could not remove periodic agent", e);
                }
            }

            periodicTask = new PeriodicTask("PeriodicAgent") { Description = "This background task is required in order to update the user's location" };

            try
            {
                ScheduledActionService.Add(periodicTask);
            }
            catch (InvalidOperationException e)
            {
                AuditHelper.LogError("Could not add periodic agent", e);
            }
        }

        private void SettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _settingsProvider.SaveSettings(_settings);
        }

        /// <summary>
        /// Each branch sets Location, ZoomLevel and Message together, so no value from an earlier
        /// query is left on screen.
        /// </summary>
        private void UpdateMap()
        {
            if (RequestedDateTime <= DateTime.Now)
            {
                // Takes the newest log created at or before the requested time. Logs created after
                // it are ignored even if they are closer in time.
                var log = _objectStore
                    .AllObjects
                    .Where(x => x.Created <= RequestedDateTime)
                    .OrderByDescending(x => x.Created)
                    .FirstOrDefault();

                if (log != null)
                {
                    Location = new GeoCoordinate() { Latitude = log.Latitude, Longitude = log.Longitude };
                    ActualDateTime = log.Created;
                    ZoomLevel = MaxZoomIn;
                    // Cleared first so a staleness warning from a previous query does not remain
                    // when the new entry is recent.
                    Message = null;

                    // For example, with a request for 10:00 on the 5th and a newest log at 09:00
                    // on the 4th, the log is earlier than 10:00 on the 4th, so the warning is
                    // shown.
                    if (log.Created < RequestedDateTime.AddDays(-1))
                    {
                        Message = "this location data is more than one day old";
                    }
                }
                else
                {
                    Location = null;
                    ZoomLevel = MaxZoomOut;
                    Message = "no location data logged before this date";
                }
            }
            else
            {
                Location = null;
                ZoomLevel = MaxZoomOut;
                Message = "the given date and time occur in the future";
            }
        }
    }
}
