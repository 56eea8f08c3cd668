/*
 * Edit screen view model for regular reminders. It hands the reminder manager and navigation
 * service to the shared edit base, and its only own behaviour is to supply a blank
 * RegularReminder.
 */
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder
{
    public class EditRegularReminderViewModel
        : EditReminderViewModelBase<RegularReminder>
    {
        public EditRegularReminderViewModel(
            IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService)
            : base(reminderManager, navigationService)
        {
        }

        protected override RegularReminder CreateNewReminder()
        {
            return new RegularReminder();
        }
    }
}
