/*
 * Birthday reminder item whose only specific behaviour is opening the birthday details page,
 * passing the reminder's Id as the ReminderId navigation parameter.
 */
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder
{
    public class ShowBirthdayReminderViewModel : ShowSingleReminderViewModelBase
    {
        public ShowBirthdayReminderViewModel(INavigationService navigationService) : base(navigationService){}

        protected override void ShowReminderDetails(INavigationService navigationService)
        {
            navigationService.UriFor<ShowReminderDetails.ShowBirthdayReminderDetailsViewModel>()
                .WithParam(x=>x.ReminderId, Reminder.Id)
                .Navigate();
        }
    }
}
