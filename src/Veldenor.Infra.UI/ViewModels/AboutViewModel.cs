/*
 * Screen for the about page. Its name, version and history properties read IAppMetaDataProvider on
 * every get. SendEmail asks, through the event aggregator, for a phone email compose task
 * addressed to the publisher, and then logs the event.
 */
using Caliburn.Micro;
using Microsoft.Phone.Tasks;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Services;

namespace Veldenor.Infra.UI.ViewModels
{
    /// <summary>
    /// The app's name, version and version history, and an email to the publisher.
    /// </summary>
    public class AboutViewModel : Screen
    {
        private readonly IAppMetaDataProvider _appMetaDataProvider;
        private readonly IEventAggregator _eventAggregator;

        public AboutViewModel(IAppMetaDataProvider appMetaDataProvider, IEventAggregator eventAggregator)
        {
            _appMetaDataProvider = appMetaDataProvider;
            _eventAggregator = eventAggregator;
        }

        public string AppName
        {
            get { return _appMetaDataProvider.AppName; }
        }

        public string AppVersion
        {
            get { return _appMetaDataProvider.AppVersion; }
        }

        public string AppVersionHistory
        {
            get { return _appMetaDataProvider.AppVersionHistory; }
        }

        public void SendEmail()
        {
            _eventAggregator.RequestTask<EmailComposeTask>(x =>
            {
                x.To = _appMetaDataProvider.PublisherEmail;
                x.Subject = AppName + " " + AppVersion;
            });
            // Logged right after the task is requested, not when the user actually sends the mail.
            AuditHelper.LogEvent("Send email to publisher");
        }
    }
}
