/*
 * Opens the edit page for a regular reminder. The id travels in the navigation URI, so
 * EditRegularReminderViewModel receives it as ReminderId and loads that reminder for editing, or
 * starts a new one when no stored reminder has that id.
 */
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails
{
    public class ShowRegularReminderDetailsViewModel : ShowReminderDetailsViewModelBase<RegularReminder>
    {
        public ShowRegularReminderDetailsViewModel(IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService) : base(reminderManager, navigationService)
        {
        }

        protected override void EditReminder(INavigationService navigationService)
        {
            navigationService
                .UriFor<EditRegularReminderViewModel>()
                .WithParam(x => x.ReminderId, ReminderId)
                .Navigate();
        }
    }
}
