/*
 * Base for an item that displays one reminder. It holds the reminder, reports whether the reminder
 * is overdue, and hands a details request to the subclass's navigation.
 */
using System;
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;
using System.Threading;
using System.Threading.Tasks;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder
{
    public abstract class ShowSingleReminderViewModelBase : Screen
    {
        private readonly INavigationService _navigationService;

        private Reminder _reminder;
        public Reminder Reminder
        {
            get
            {
                return _reminder;
            }
            set
            {
                _reminder = value;
                NotifyOfPropertyChange(() => Reminder);
            }
        }

        public bool IsExpired
        {
            get
            {
                // Computed on each read: an active reminder scheduled at 9:00 counts as expired
                // when read at 10:00, while an inactive one never does. Reminder must be set
                // before this is read.
                return Reminder.IsActive && Reminder.Scheduled < DateTime.Now;
            }
        }

        protected abstract void ShowReminderDetails(INavigationService navigationService);

        protected ShowSingleReminderViewModelBase(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void ShowReminderDetails()
        {
            ShowReminderDetails(_navigationService);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // IsExpired has no backing field and depends on the clock, so it is re-announced each
            // time the item activates to refresh its binding.
            NotifyOfPropertyChange(() => IsExpired);
        }
    }
}
