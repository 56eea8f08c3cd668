/*
 * Base for a reminder's detail page. The navigation parameter ReminderId loads the matching
 * reminder from the manager. The page's actions edit it through a route the subclass chooses, mark
 * it completed, or delete it; the last two then return to the previous page.
 */
using Caliburn.Micro;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails
{
    public abstract class ShowReminderDetailsViewModelBase<TReminder>
        : Screen where TReminder : Reminder
    {
        private readonly IPersonalAssistantReminderManager _reminderManager;
        private readonly INavigationService _navigationService;

        private int _reminderId;
        public int ReminderId
        {
            get
            {
                return _reminderId;
            }
            set
            {
                _reminderId = value;
                // Setting the id is what loads the reminder. Reminder has a private auto setter
                // that raises no notification, so the change is announced here instead.
                Reminder = _reminderManager.GetReminder<TReminder>(value);
                NotifyOfPropertyChange(() => Reminder);
            }
        }

        public TReminder Reminder { get; private set; }

        protected abstract void EditReminder(INavigationService navigationService);
        protected ShowReminderDetailsViewModelBase(IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService)
        {
            _reminderManager = reminderManager;
            _navigationService = navigationService;
        }

        public void EditReminder()
        {
            EditReminder(_navigationService);
            AuditHelper.LogEvent("Edit reminder");
        }

        public void MarkCompleted()
        {
            // Completing keeps the reminder stored but saves it as inactive, so an active reminder
            // becomes inactive rather than being removed.
            Reminder.IsActive = false;
            _reminderManager.SaveReminder(Reminder);
            _navigationService.GoBack();
            AuditHelper.LogEvent("Mark reminder as completed");
        }

        public void DeleteReminder()
        {
            _reminderManager.DeleteReminder(Reminder);
            _navigationService.GoBack();
            // IsActive is read from the in-memory object after the delete call, logging for
            // example "Delete active reminder" when an active one is deleted.
            AuditHelper.LogEvent(string.Format("Delete {0} reminder", Reminder.IsActive ? "active" : "inactive"));
        }
    }
}
