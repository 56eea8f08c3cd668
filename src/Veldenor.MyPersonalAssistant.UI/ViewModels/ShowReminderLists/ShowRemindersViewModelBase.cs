/*
 * Base for the reminder-list tabs, where subclasses supply a filter and a sort order.
 * RefreshReminders rebuilds the list from the manager's AllReminders. It keeps a Reminders list of
 * models parallel to Items, with one child view model per reminder, created by the factory for the
 * reminder's runtime type. Every activation refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder;
using System.Threading;
using System.Threading.Tasks;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderLists
{
    public abstract class ShowRemindersViewModelBase : Conductor<IScreen>.Collection.AllActive
    {
        protected ShowRemindersViewModelBase(IPersonalAssistantReminderManager reminderManager, IViewModelFactory<ShowSingleReminderViewModelBase, Reminder> showReminderViewModelFactory)
        {
            _reminderManager = reminderManager;
            _showReminderViewModelFactory = showReminderViewModelFactory;
        }

        /// <summary>
        /// True when at least one child view model exists. RefreshReminders raises a change notice
        /// for this property after every update.
        /// </summary>
        public bool HasItems
        {
            get { return Items.Count() > 0; }
        }

        protected abstract Func<Reminder, bool> ReminderFilter { get; }

        protected abstract IEnumerable<Reminder> Sort(IEnumerable<Reminder> reminders);

        /// <summary>
        /// Aligns Reminders and Items in place with the new list. Where the entry at a position
        /// differs (by !=), the new reminder and a fresh view model are inserted there; surplus new
        /// entries are appended and leftovers past the end are removed. Example: old [A,B,C], new
        /// [A,C]. C is inserted at 1, giving [A,C,B,C], then positions 2 and 3 are dropped, leaving
        /// [A,C].
        /// </summary>
        public void RefreshReminders()
        {
            var newReminders =
                Sort(_reminderManager.AllReminders.Where(ReminderFilter)).ToList();

            int pos = 0;
            for (; pos < newReminders.Count; pos++)
            {
                // Reminders can grow during this loop because of the inserts.
                if (pos >= Reminders.Count)
                    break;

                if (newReminders[pos] != Reminders[pos])
                {
                    Reminders.Insert(pos, newReminders[pos]);
                    Items.Insert(pos, CreateShowReminderViewModel(newReminders[pos]));
                }
            }

            for (; pos < newReminders.Count; pos++)
            {
                Reminders.Insert(pos, newReminders[pos]);
                Items.Insert(pos, CreateShowReminderViewModel(newReminders[pos]));
            }

            while (pos < Reminders.Count)
            {
                Reminders.RemoveAt(pos);
                Items.RemoveAt(pos);
            }

            NotifyOfPropertyChange(() => HasItems);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);

            // Reminders must exist before RefreshReminders runs. Caliburn initializes a screen
            // before its first activation, so the refresh in OnActivateAsync finds this list set.
            Reminders = new List<Reminder>();
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            RefreshReminders();
        }

        protected IList<Reminder> Reminders { get; set; }

        private ShowSingleReminderViewModelBase CreateShowReminderViewModel(Reminder reminder)
        {
            // The view model type is chosen from the reminder's runtime type, and the reminder is
            // attached before the view model is returned.
            var viewModel = _showReminderViewModelFactory.CreateViewModel(reminder.GetType());
            viewModel.Reminder = reminder;
            return viewModel;
        }

        private readonly IPersonalAssistantReminderManager _reminderManager;
        private readonly IViewModelFactory<ShowSingleReminderViewModelBase, Reminder>
            _showReminderViewModelFactory;
    }
}
