/*
 * Contract with one parameterless call, implemented by the reminder tile updater below.
 */
namespace Veldenor.Infra.Reminders.Logic
{
    public interface IReminderTileUpdater
    {
        void UpdateEnvironment();
    }
}
