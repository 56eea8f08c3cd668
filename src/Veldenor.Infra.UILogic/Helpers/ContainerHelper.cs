/*
 * Typed shortcuts over Caliburn.Micro's SimpleContainer.GetInstance. The `as` cast returns null
 * when the resolved object is not a T, and the one-argument form resolves without a key.
 */
using Caliburn.Micro;

namespace Veldenor.Infra.UILogic.Helpers
{
    public static class ContainerHelper
    {
        public static T GetInstance<T>(this SimpleContainer container, string name) where T : class
        {
            return container.GetInstance(typeof(T), name) as T;
        }

        public static T GetInstance<T>(this SimpleContainer container) where T: class
        {
            return GetInstance<T>(container,null);
        }
    }
}
