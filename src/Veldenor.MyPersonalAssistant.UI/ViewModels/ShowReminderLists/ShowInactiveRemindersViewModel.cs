/*
 * List view model for reminders that are no longer active. It passes the manager and the
 * single-reminder view model factory to the list base and supplies the filter and sort order that
 * the base applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Phone.Tasks;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Veldenor.MyPersonalAssistant.UI.ViewModels.ShowSingleReminder;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderLists
{
    public class ShowInactiveRemindersViewModel
        : ShowRemindersViewModelBase
    {
        public ShowInactiveRemindersViewModel(IPersonalAssistantReminderManager reminderManager, IViewModelFactory<ShowSingleReminderViewModelBase, Reminder> showReminderViewModelFactory)
            : base(reminderManager, showReminderViewModelFactory)
        {
        }

        protected override Func<Reminder, Boolean> ReminderFilter
        {
            get {
                // A fresh delegate is built on each get, and it keeps only reminders whose
                // IsActive is false.
                return x => !x.IsActive;
            }
        }

        protected override IEnumerable<Reminder> Sort(IEnumerable<Reminder> reminders)
        {
            // Latest scheduled first: reminders scheduled on day 5 and day 2 list as day 5, then
            // day 2. The ordering is stable, so equal times keep their input order.
            return reminders.OrderByDescending(x => x.Scheduled);
        }
    }
}
