/*
 * Shows one regular reminder and, when its details are requested, navigates to the regular details
 * page with the reminder's Id as ReminderId; that setter loads the reminder there.
 */
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder
{
    public class ShowRegularReminderViewModel : ShowSingleReminderViewModelBase
    {
        public ShowRegularReminderViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        protected override void ShowReminderDetails(INavigationService navigationService)
        {
            navigationService
                .UriFor<ShowRegularReminderDetailsViewModel>()
                .WithParam(x => x.ReminderId, Reminder.Id)
                .Navigate();
        }
    }
}
