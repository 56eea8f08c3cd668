/*
 * Extends the generic reminder manager over Reminder with automatic reminders, which can be synced
 * and which raise a change event.
 */
using System;
using Veldenor.Infra.Reminders.UILogic;
using Veldenor.MyPersonalAssistant.Model;

namespace Veldenor.MyPersonalAssistant.UI.Services
{
    public interface IPersonalAssistantReminderManager
        : IReminderManager<Reminder>
    {
        event EventHandler AutoRemindersChanged;
        void SyncAutoReminders();
    }
}
