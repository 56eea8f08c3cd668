/*
 * Caliburn.Micro bootstrapper base for the phone apps. Configure fills one SimpleContainer with
 * the shared services, and GetInstance, GetAllInstances and BuildUp send every lookup Caliburn
 * makes to that same container. SelectAssemblies limits the convention search for views and view
 * models to the assembly of the concrete subclass. Launch and activation both call StartAnalytics,
 * which reads the app version from the container, so it relies on Configure having already
 * registered IAppMetaDataProvider. A subclass only has to supply the analytics key.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Caliburn.Micro;
using Microsoft.Phone.Shell;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Model;
using Veldenor.Infra.UILogic.Services;

namespace Veldenor.Infra.UI
{
    /// <summary>
    /// Base of every app's bootstrapper: registers the shared infrastructure in the container and
    /// starts the analytics session when the app is launched or activated.
    /// </summary>
    public abstract class AppBootstrapperBase : PhoneBootstrapperBase
    {
        /// <summary>
        /// One container for the app's whole lifetime; every registration and lookup below goes
        /// through it.
        /// </summary>
        private readonly SimpleContainer _container = new SimpleContainer();

        public SimpleContainer Container
        {
            get { return _container; }
        }

        /// <summary>
        /// Each app supplies its own key; StartAnalytics passes it unchanged to
        /// AuditHelper.StartSession.
        /// </summary>
        protected abstract string FlurryApiKeyValue { get; }

        protected override void Configure()
        {
            // The container registers itself, so a view model can take SimpleContainer as a
            // constructor argument and resolve further services later.
            Container.Instance(Container);
            // Registered as a single instance over RootFrame, so all view models share one
            // navigation service bound to the app's frame.
            Container.Instance<INavigationService>(new FrameAdapter(RootFrame));
            // Singletons are built on first request and then shared by every consumer, so all
            // services see the same event aggregator.
            Container.Singleton<IEventAggregator, EventAggregator>();
            Container.Singleton<IAppMetaDataProvider, AppMetaDataProvider>();
            Container.Singleton<IRuntimeDataProvider, RuntimeDataProvider>();
            Container.Singleton<IUserFeedbackService, UserFeedbackService>();
            Container.Singleton<IActionChooserService, ActionChooserService>();
            // RatingService takes an ISettingsProvider<RatingSettings>, so this registration has
            // to come with it; the settings are kept in local storage.
            Container.Singleton<ISettingsProvider<RatingSettings>, LocalStorageSettingsProvider<RatingSettings>>();
            Container.Singleton<IRatingService, RatingService>();
            Container.Singleton<ILicensingService, LicensingService>();
            // PerRequest builds a new AboutViewModel on each resolution, so every visit to the
            // about page gets a fresh screen.
            Container.PerRequest<AboutViewModel>();
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // GetType() gives the concrete subclass, so this is the app's own assembly rather than
            // this infrastructure assembly.
            return new[] { GetType().Assembly };
        }

        protected override object GetInstance(Type service, string key)
        {
            // IoC.Get, which ActionChooser.Show uses, ends up here in the same container.
            return Container.GetInstance(service, key);
        }

        protected override IEnumerable<object> GetAllInstances(Type service)
        {
            return Container.GetAllInstances(service, null);
        }

        protected override void BuildUp(object instance)
        {
            Container.BuildUp(instance);
        }

        /// <summary>
        /// Launching is a fresh start and Activated a resume; both start an analytics session, so a
        /// resumed app reports a session too.
        /// </summary>
        protected override void OnLaunching(object sender, LaunchingEventArgs e)
        {
            StartAnalytics();
        }

        protected override void OnActivated(object sender, ActivatedEventArgs e)
        {
            StartAnalytics();
        }

        private void StartAnalytics()
        {
            AuditHelper.StartSession(FlurryApiKeyValue);
            AuditHelper.SetVersion(Container.GetInstance<IAppMetaDataProvider>().AppVersion);
        }
    }
}
