/*
 * The active-reminders tab keeps only reminders whose IsActive is true and lists them by
 * Scheduled, earliest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderLists
{
    public class ShowActiveRemindersViewModel : ShowRemindersViewModelBase
    {
        public ShowActiveRemindersViewModel(IPersonalAssistantReminderManager reminderManager,
            IViewModelFactory<ShowSingleReminderViewModelBase, Reminder> showReminderViewModelFactory)
            : base(reminderManager, showReminderViewModelFactory)
        {
        }

        protected override Func<Reminder, bool> ReminderFilter
        {
            get { return x => x.IsActive; }
        }

        protected override IEnumerable<Reminder> Sort(IEnumerable<Reminder> reminders)
        {
            // OrderBy is stable, so reminders with equal Scheduled values keep the manager's
            // order.
            return reminders.OrderBy(x => x.Scheduled);
        }
    }
}
