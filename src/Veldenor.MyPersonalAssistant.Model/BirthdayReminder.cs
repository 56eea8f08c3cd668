/*
 * Birthday contact reminder, titled "birthday reminder" and stored under discriminator code 3 by
 * Reminder's mapping; it displays as a call prompt naming ContactName.
 */
using System.Runtime.Serialization;

namespace Veldenor.MyPersonalAssistant.Model
{
    [DataContract]
    public class BirthdayReminder : ContactReminder
    {
        public BirthdayReminder()
            : base("birthday reminder")
        {
        }

        public override string DisplayValue
        {
            get { return "Call " + ContactName; }
        }
    }
}
