using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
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

        /// <summary>
        /// Saves the edit unless the reminder has validation errors, which the user is told of.
        /// </summary>
        public void SaveReminder()
        {
            if (Reminder.HasErrors)
            {
                MessageBox.Show(string.Join(Environment.NewLine, Reminder.GetErrors(null).Cast<string>()));
                return;
            }

            Reminder.ApplyChanges();
            _reminderManager.SaveReminder(Reminder);
            _navigationService.GoBack();
        }

        /// <summary>
        /// Edits the stored reminder of ReminderId, or a new active one; a reminder restored after
        /// suspension is kept.
        /// </summary>
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            if (Reminder == null)
            {
                var reminder = _reminderManager.GetReminder<TReminder>(ReminderId);
                if (reminder == null)
                {
                    reminder = CreateNewReminder();
                    reminder.IsActive = true;
                }

                // Read before the edit starts, so the values the page opens with are validated.
                bool hasErrors = reminder.HasErrors;
                reminder.StartEditMode();
                Reminder = reminder;
            }
        }

        /// <summary>
        /// Leaving the page without saving puts the reminder back as it was.
        /// </summary>
        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);

            if (close)
            {
                Reminder.CancelChanges();
            }
        }
    }
}
