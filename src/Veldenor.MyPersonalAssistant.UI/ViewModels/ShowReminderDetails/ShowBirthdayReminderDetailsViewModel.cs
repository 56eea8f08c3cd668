/*
 * Details view model for birthday reminders, built on the shared call-reminder details base, which
 * receives the reminder manager, navigation and contact access. Its only own behaviour is choosing
 * which edit page opens.
 */
using System.Linq.Expressions;
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder;
using Veldenor.Infra.UILogic.Contacts;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails
{
    public class ShowBirthdayReminderDetailsViewModel
        : ShowCallReminderDetailsViewModelBase<BirthdayReminder>
    {
        public ShowBirthdayReminderDetailsViewModel(
            IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService,
            IContactManager contactManager)
            : base(reminderManager, navigationService, contactManager)
        {
        }

        protected override void EditReminder(INavigationService navigationService)
        {
            // Caliburn.Micro puts this reminder's id into the page URI as a query parameter and
            // binds it to ReminderId on the birthday edit view model.
            navigationService.UriFor<EditBirthdayReminderViewModel>()
                .WithParam(x => x.ReminderId, ReminderId)
                .Navigate();
        }

    }
}
