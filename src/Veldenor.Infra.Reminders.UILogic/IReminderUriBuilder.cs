/*
 * Declares how to build a navigation Uri, either for an existing reminder or for adding a new
 * reminder of a given type.
 */
using System;
using System.Linq.Expressions;
using Veldenor.Infra.Reminders.Model;

namespace Veldenor.Infra.Reminders.UILogic
{
    public interface IReminderUriBuilder<TReminder>
        where TReminder : class, IReminder
    {
        Uri Build(TReminder reminder);
        Uri Build(int reminderType);
    }
}
