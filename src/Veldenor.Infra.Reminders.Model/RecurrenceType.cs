/*
 * Four recurrence choices in declaration order, so None is the default value 0.
 */
namespace Veldenor.Infra.Reminders.Model
{
    public enum RecurrenceType
    {
        None,
        Daily,
        Weekly,
        Monthly
    }
}
