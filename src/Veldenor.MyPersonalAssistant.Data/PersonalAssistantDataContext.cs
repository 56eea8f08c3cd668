/*
 * Sets up the LINQ to SQL context for a local database file in isolated storage, with one
 * Reminders table mapped to Reminder.
 */
using System.Data.Linq;
using Veldenor.MyPersonalAssistant.Model;

namespace Veldenor.MyPersonalAssistant.Data
{
    class PersonalAssistantDataContext : DataContext
    {
        public const string DbConnectionString = "Data Source=isostore:/PersonalAssistant.sdf";

        public Table<Reminder> Reminders;
        
        public PersonalAssistantDataContext(string connectionString)
            : base(connectionString)
        {
        }
    }
}
