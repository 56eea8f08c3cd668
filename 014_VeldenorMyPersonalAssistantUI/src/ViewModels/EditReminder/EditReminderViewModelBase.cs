using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder
{
    /// <summary>
    /// Base for edit screens; ReminderId is set from navigation parameters and Reminder can be
    /// assigned only inside this class.
    /// </summary>
    public abstract class EditReminderViewModelBase<TReminder> : Screen
        where TReminder : Reminder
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
                // Unlike the details screen, setting the id here does not load the reminder.
                NotifyOfPropertyChange(() => ReminderId);
            }
        }

        private TReminder _reminder;
        public TReminder Reminder
        {
            get
            {
                return _reminder;
            }
            private set
            {
                _reminder = value;
                NotifyOfPropertyChange(() => Reminder);
            }
        }

        protected EditReminderViewModelBase(IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService)
        {
            _reminderManager = reminderManager;
            _navigationService = navigationService;
        }

        /// <summary>
        /// Each subtype supplies a blank reminder of its own type.
        /// </summary>
        protected abstract TReminder CreateNewReminder();
    }
}
