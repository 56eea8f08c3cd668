using System;

namespace Veldenor.Infra.Reminders.Model
{
    /// <summary>
    /// What the reminder infrastructure reads of an app's reminder: the system alert is named by
    /// Id and shows Title and DisplayValue at Scheduled.
    /// </summary>
    public interface IReminder
    {
        int Id { get; }
        string Title { get; }
        string DisplayValue { get; }
        DateTime Scheduled { get; }
        bool IsActive { get; }
        RecurrenceType RecurrenceType { get; }
    }
}
