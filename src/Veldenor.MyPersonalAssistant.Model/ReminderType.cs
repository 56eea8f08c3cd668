namespace Veldenor.MyPersonalAssistant.Model
{
    /// <summary>
    /// The kinds of reminder, numbered as the discriminator codes of Reminder.
    /// </summary>
    public enum ReminderType
    {
        Default = 1,
        Call = 2,
        Birthday = 3
    }

    /// <summary>
    /// The kinds of reminder the user can add; the values meet those of ReminderType, so an "add"
    /// tile pinned with a ReminderType opens the matching edit page.
    /// </summary>
    public enum AddReminderType
    {
        RegularReminder = ReminderType.Default,
        CallReminder = ReminderType.Call
    }
}
