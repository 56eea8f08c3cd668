/*
 * Wires the app into the shared bootstrapper. The settings provider, the location log store and
 * the location updater are registered as singletons. The two view models are registered per
 * request, so each navigation gets a new instance that resolves the shared singletons.
 * SelectAssemblies widens the set of assemblies the framework searches for views and view models.
 */
using System.Collections.Generic;
using System.Reflection;
using Caliburn.Micro;
using Veldenor.Infra.Data.ObjectStores;
using Veldenor.Infra.Data.ObjectStores.Database;
using Veldenor.Infra.UI;
using Veldenor.Infra.UI.ViewModels;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Services;
using Veldenor.WhereWasI.Logic;
using Veldenor.WhereWasI.Model;
using Veldenor.WhereWasI.UI.Models;
using Veldenor.WhereWasI.UI.ViewModels;

namespace Veldenor.WhereWasI.UI
{
    public abstract class WhereWasIBootstrapperBase : AppBootstrapperBase
    {
        protected override void Configure()
        {
            base.Configure();

            Container.Singleton<ISettingsProvider<WhereWasISettings>, LocalStorageSettingsProvider<WhereWasISettings>>();

            Container.Singleton<IObjectStore<LocationLog>, DatabaseObjectStore<LocationLog>>();
            Container.Singleton<ILocationUpdater, LocationUpdater>();

            Container.PerRequest<MainViewModel>();
            Container.PerRequest<SettingsViewModel>();

            // Resolved after the registrations above so the container is fully configured; the
            // publisher contact address is then set on the shared metadata provider.
            var metaDataProvider = ContainerHelper.GetInstance<IAppMetaDataProvider>(Container);
            metaDataProvider.PublisherEmail = "publisher@apps.example";
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // Copies the base list and appends this assembly and the one holding AboutViewModel,
            // so those pages can be located.
            var assemblies = new List<Assembly>(base.SelectAssemblies());

            assemblies.Add(typeof(MainViewModel).Assembly);
            assemblies.Add(typeof(AboutViewModel).Assembly);

            return assemblies;
        }
    }
}
