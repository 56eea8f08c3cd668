/*
 * List entry for a call reminder. Asking for details navigates to the call-reminder details page,
 * passing the attached reminder's Id as ReminderId.
 */
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder
{
    public class ShowCallReminderViewModel : ShowSingleReminderViewModelBase
    {
        public ShowCallReminderViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        protected override void ShowReminderDetails(INavigationService navigationService)
        {
            // The list's factory helper sets Reminder before the entry is added, so Reminder.Id is
            // available here.
            navigationService.UriFor<ShowCallReminderDetailsViewModel>().WithParam(x => x.ReminderId, Reminder.Id).Navigate();
        }
    }
}
