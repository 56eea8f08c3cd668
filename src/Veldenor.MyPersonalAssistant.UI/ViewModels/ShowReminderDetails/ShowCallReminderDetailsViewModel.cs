/*
 * Details view model for call reminders, passing the reminder manager, navigation service and
 * contact manager to the shared call-reminder details base. It adds only the route to the call
 * reminder edit page.
 */
using System.Linq.Expressions;
using Caliburn.Micro;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails
{
    public class ShowCallReminderDetailsViewModel
        : ShowCallReminderDetailsViewModelBase<CallReminder>
    {
        public ShowCallReminderDetailsViewModel(
            IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService,
            IContactManager contactManager
            ) :
            base(reminderManager, navigationService, contactManager)
        {
        }

        protected override void EditReminder(INavigationService navigationService)
        {
            // The edit page receives ReminderId through the URI query string that Caliburn.Micro
            // builds from the WithParam expression.
            navigationService.UriFor<EditCallReminderViewModel>()
                .WithParam(x => x.ReminderId, ReminderId)
                .Navigate();
        }
    }
}
