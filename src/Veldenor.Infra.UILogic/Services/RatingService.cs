/*
 * Decides when to ask the user to rate the app, by counting launches within a 14-day window kept
 * in RatingSettings. The settings are loaded once in the constructor, and each change notification
 * from them leads to an immediate save through the settings provider. Each Initialize call counts
 * as one launch; from the third counted launch in a window it shows a yes/no/later dialog. RateApp
 * turns reminders off before requesting the Marketplace review task.
 */
using System;
using Caliburn.Micro;
using Microsoft.Phone.Tasks;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Model;

namespace Veldenor.Infra.UILogic.Services
{
    public class RatingService : IRatingService
    {
        private readonly ISettingsProvider<RatingSettings> _settingsProvider;
        private readonly RatingSettings _settings;
        private readonly IUserFeedbackService _userFeedbackService;
        private readonly IEventAggregator _eventAggregator;

        public RatingService(ISettingsProvider<RatingSettings> settingsProvider, IUserFeedbackService userFeedbackService, IEventAggregator eventAggregator)
        {
            _settingsProvider = settingsProvider;
            _userFeedbackService = userFeedbackService;
            _eventAggregator = eventAggregator;
            _settings = _settingsProvider.LoadSettings();
            // Ties saving to change notifications, so changes to Count, StartCountDate or
            // IsSnoozeEnabled are each written to storage.
            _settings.PropertyChanged += SettingsPropertyChanged;
        }

        #region Implementation of IRatingService

        public void Initialize()
        {
            if (_settings.IsSnoozeEnabled)
            {
                DateTime now = DateTime.Now;
                // A StartCountDate later than 14 days ago means the window is still open. The
                // default DateTime in fresh settings is far older, so the first run takes the else
                // branch.
                if (_settings.StartCountDate > now.AddDays(-14))
                {
                    _settings.Count += 1;
                    // Trace: the first call resets Count to 1, the second call in the window makes
                    // it 2, and the third makes it 3 and shows the dialog. While reminders stay
                    // on, each later call in the same window shows the dialog again.
                    if (_settings.Count >= 3)
                    {
                        _userFeedbackService.RequestFeedback("Rate this app", "Do you wish to rate this app?")
                                            .AddOption("yes", () =>
                                                                  {
                                                                      AuditHelper.LogEvent("User chose to rate app after auto reminder");
                                                                      RateApp();
                                                                  })
                                            .AddOption("no", () => { 
                                                                       AuditHelper.LogEvent("User chose not to rate app after auto reminder");
                                                                       // Turning reminders off stops all later prompts,
                                                                       // because Initialize checks this flag first.
                                                                       _settings.IsSnoozeEnabled = false; 
                                                                   })
                                            .AddOption("later", () => AuditHelper.LogEvent("User chose to remind later to rate app after auto reminder"))
                                            .Show();

                    }
                }
                else
                {
                    // A window older than 14 days restarts the count at this launch.
                    _settings.StartCountDate = now;
                    _settings.Count = 1;
                }
            }
        }

        public void RateApp()
        {
            // Set before requesting the review, so the reminder does not appear again whether
            // RateApp was reached from the dialog or called directly.
            _settings.IsSnoozeEnabled = false;
            // RequestTask is Caliburn.Micro's event-aggregator helper; it publishes the request,
            // and whoever handles it opens the Marketplace review page.
            _eventAggregator.RequestTask<MarketplaceReviewTask>();
        }

        #endregion

        private void SettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Saves the whole settings object, not just the property that changed.
            _settingsProvider.SaveSettings(_settings);
        }

    }
}
