/*
 * Call-reminder edit page. All editing behaviour comes from the generic contact-reminder base,
 * which receives the three services unchanged. The only override is the factory hook the base
 * declares, and it returns a new, empty CallReminder.
 */
using Caliburn.Micro;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder
{
    public class EditCallReminderViewModel : EditContactReminderViewModelBase<CallReminder>
    {
        public EditCallReminderViewModel(IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService,
            IContactManager contactManager) : base(reminderManager, navigationService, contactManager)
        {
        }

        protected override CallReminder CreateNewReminder()
        {
            return new CallReminder();
        }
    }
}
