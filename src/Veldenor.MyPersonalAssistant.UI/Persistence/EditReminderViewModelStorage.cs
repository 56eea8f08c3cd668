/*
 * Tells Caliburn.Micro's storage system how to keep the reminder being edited in phone state so it
 * survives the app being deactivated. Each edit view model instance is keyed by its display name.
 */
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;

namespace Veldenor.MyPersonalAssistant.UI.Persistence
{
    using Caliburn.Micro;

    public abstract class EditReminderViewModelStorage<TReminder>
        : StorageHandler<EditReminderViewModelBase<TReminder>>
        where TReminder : Reminder, new()
    {
        public override void Configure()
        {
            // Instances that share a DisplayName also share one saved slot.
            Id(x => x.DisplayName);

            Property(x => x.Reminder).InPhoneState().RestoreAfterActivation();
        }
    }

    /// <summary>
    /// The base is abstract and generic, so each reminder kind needs a concrete handler like this
    /// one.
    /// </summary>
    public class EditRegularReminderViewModelStorage
        : EditReminderViewModelStorage<RegularReminder>
    {
    }

    public class EditCallReminderViewModelStorage
        : EditReminderViewModelStorage<CallReminder>
    {
    }
}
