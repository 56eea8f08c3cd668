/*
 * Contact reminder titled "call reminder" and stored under discriminator code 2 by Reminder's
 * mapping; it displays as "Call " followed by ContactName, so a null name yields just "Call ".
 */
using System.Runtime.Serialization;

namespace Veldenor.MyPersonalAssistant.Model
{
    [DataContract]
    public class CallReminder : ContactReminder
    {
        public CallReminder()
            : base("call reminder")
        {
        }

        public override string DisplayValue
        {
            get { return "Call " + ContactName; }
        }
    }
}
