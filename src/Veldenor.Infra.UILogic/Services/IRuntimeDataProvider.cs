/*
 * Reports whether the app is running as a debug build or a release build.
 */
namespace Veldenor.Infra.UILogic.Services
{
    public interface IRuntimeDataProvider
    {
        bool IsDebug { get; }

        bool IsRelease { get; }
    }
}
