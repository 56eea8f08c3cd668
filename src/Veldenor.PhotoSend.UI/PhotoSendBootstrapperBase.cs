/*
 * Extends the shared bootstrapper by registering this app's settings provider, photo manager and
 * two page view models in the container, setting the publisher email on the app metadata, and
 * adding assemblies to the list Caliburn searches for views and view models.
 */
using System.Collections.Generic;
using System.Reflection;
using Caliburn.Micro;
using Veldenor.Infra.UI;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.Infra.UILogic.Services;
using Veldenor.PhotoSend.UI.Model;
using Veldenor.PhotoSend.UI.Services;
using Veldenor.PhotoSend.UI.ViewModels;
using Veldenor.Infra.UI.ViewModels;

namespace Veldenor.PhotoSend.UI
{
    public abstract class PhotoSendBootstrapperBase:AppBootstrapperBase
    {
        protected override void Configure()
        {
            base.Configure();

            // The photo manager is a singleton, so the capture page and the email page get the
            // same instance, and that instance carries the photo between them.
            Container.Singleton<ISettingsProvider<PhotoSendSettings>, LocalStorageSettingsProvider<PhotoSendSettings>>();
            Container.Singleton<IPhotoManager, PhotoManager>();
            // PerRequest gives each navigation to these pages a fresh view model.
            Container.PerRequest<MainViewModel>();
            Container.PerRequest<SendPhotoByEmailViewModel>();

            var metaData = ContainerHelper.GetInstance<IAppMetaDataProvider>(Container);
            metaData.PublisherEmail = "publisher@mail.example";
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // Starts from the base list and appends to it, so view and view model types in both
            // assemblies can be found by convention.
            var list = new List<Assembly>(base.SelectAssemblies());
            list.Add(typeof(MainViewModel).Assembly);
            list.Add(typeof(AboutViewModel).Assembly);
            return list;
        }

    }
}
