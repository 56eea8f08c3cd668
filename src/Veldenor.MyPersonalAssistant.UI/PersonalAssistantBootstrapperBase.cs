/*
 * Sets up the app's Caliburn.Micro container at startup. After the base configuration it fills in
 * app metadata. It then registers every page view model per request and the reminder, tile,
 * contact and settings services as singletons. Next it tells the shared view model factory which
 * view model shows each reminder type, and it starts loading contacts. SelectAssemblies widens the
 * set of assemblies Caliburn searches, so views for this app's view models and for the
 * infrastructure's default pages can both be located.
 */
using System.Collections.Generic;
using System.Reflection;
using Caliburn.Micro;
using Microsoft.Phone.UserData;
using Veldenor.Infra.Reminders.Data;
using Veldenor.Infra.Reminders.Logic;
using Veldenor.Infra.Reminders.UILogic;
using Veldenor.Infra.Tiles.Logic;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Services;
using Veldenor.MyPersonalAssistant.Data;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Models;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderLists;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder;
using AppBootstrapperBase = Veldenor.Infra.UI.AppBootstrapperBase;

namespace Veldenor.MyPersonalAssistant.UI
{
    public abstract class PersonalAssistantBootstrapperBase : AppBootstrapperBase
    {
        protected override void Configure()
        {
            // Runs before any registration or lookup below, so the metadata provider resolved next
            // has to be available once it returns.
            base.Configure();

            IAppMetaDataProvider dataContext = Container.GetInstance<IAppMetaDataProvider>();

            dataContext.PaidProductId = "YOUR-PAID-PRODUCT-ID";
            // A paid edition is sold beside the trial, so the marketplace's answer decides.
            dataContext.LicenseMode = LicenseMode.PaidAndTrial;
            dataContext.PublisherEmail = "publisher@mail.example";

            // Register the view models
            Container.PerRequest<HomeViewModel>();
            // PerRequest gives each navigation to a page a fresh view model instance, so state
            // from an earlier visit to that page is not reused.
            Container.PerRequest<SettingsViewModel>();
            Container.PerRequest<ShowActiveRemindersViewModel>();
            Container.PerRequest<ShowInactiveRemindersViewModel>();
            Container.PerRequest<ShowRegularReminderViewModel>();
            Container.PerRequest<ShowCallReminderViewModel>();
            Container.PerRequest<ShowBirthdayReminderViewModel>();
            Container.PerRequest<ShowRegularReminderDetailsViewModel>();
            Container.PerRequest<ShowCallReminderDetailsViewModel>();
            Container.PerRequest<ShowBirthdayReminderDetailsViewModel>();
            Container.PerRequest<EditRegularReminderViewModel>();
            Container.PerRequest<EditCallReminderViewModel>();
            Container.PerRequest<EditBirthdayReminderViewModel>();

            // Register the services
            Container.Singleton<IReminderObjectStore<Reminder>, PersonalAssistantObjectStore>();
            // These services are singletons, so every view model that asks for one, such as the
            // reminder manager, gets the same instance and works on the same reminders.
            Container.Singleton<IReminderUriBuilder<Reminder>, ReminderUriBuilder<HomeViewModel, Reminder>>();
            Container.Singleton<IReminderTileUpdater, ReminderTileUpdater<Reminder>>();
            Container.Singleton<IAdvancedTileUpdater, AdvancedTileUpdater>();
            Container.Singleton<IPersonalAssistantReminderManager, PersonalAssistantReminderManager>();
            Container.Singleton<IViewModelFactory<ShowSingleReminderViewModelBase, Reminder>,
                ViewModelFactory<ShowSingleReminderViewModelBase, Reminder>>();
            Container.Singleton<IContactManager, ContactManager>();
            Container.Singleton<ISettingsProvider<PersonalAssistantSettings>,
                LocalStorageSettingsProvider<PersonalAssistantSettings>>();

            // The factory is resolved only after its singleton registration above. Because it is a
            // singleton, the mappings added here stay on the same instance that later lookups
            // receive.
            IViewModelFactory<ShowSingleReminderViewModelBase, Reminder> viewModelFactory =
                Container.GetInstance<IViewModelFactory<ShowSingleReminderViewModelBase, Reminder>>();
            // Pairs each concrete reminder type with the view model that displays it; for example,
            // a CallReminder is shown with ShowCallReminderViewModel, which is also registered per
            // request above.
            viewModelFactory.Register<RegularReminder, ShowRegularReminderViewModel>();
            viewModelFactory.Register<CallReminder, ShowCallReminderViewModel>();
            viewModelFactory.Register<BirthdayReminder, ShowBirthdayReminderViewModel>();

            // Load contacts up front
            IContactManager contactManager = Container.GetInstance<IContactManager>();
            // Loading starts during configuration, ahead of the first page that needs contacts. No
            // callback is passed, so the result is not consumed at this point.
            contactManager.LoadContacts(null);
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // Caliburn matches views to view models by convention, searching only the selected
            // assemblies. Adding this app's assembly and the one holding AboutViewModel to
            // whatever the base selects lets pages from both be found.
            var assemblies = new List<Assembly>(base.SelectAssemblies())
                                 {
                                     // Add our assembly
                                     typeof(HomeViewModel).Assembly,
                                     // Add assembly containing the infrastructure's default views
                                     typeof(AboutViewModel).Assembly
                                 };
            return assemblies;
        }
    }
}
