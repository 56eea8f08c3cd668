using System.Linq;

namespace Veldenor.Infra.Reminders.UILogic
{
    /// <summary>
    /// The viewmodel may implement this interface to get the initial data from navigation uri.
    /// </summary>
    public interface IInitialReminderViewModel
    {
        /// <summary>
        /// Set from the navigation uri when a system reminder built from a stored reminder's Id
        /// opens the page.
        /// </summary>
        int InitialReminderId { get; set; }
        int InitialAddReminderType { get; set; }       
    }
}
