/*
 * Adds a contact name and number to a reminder. Both live in the Entity property store and are
 * mapped as columns alongside Reminder's own. OnInit calls the base first and then registers both
 * properties. Only ContactName is given a validator.
 */
#region

using System.Collections.Generic;
using System.Data.Linq.Mapping;

#endregion

namespace Veldenor.MyPersonalAssistant.Model
{
    public abstract class ContactReminder : Reminder
    {
        protected ContactReminder(string title)
            : base(title)
        {
        }

        [Column]
        public string ContactName
        {
            get { return GetValue(() => ContactName); }
            // ValidateContact returns null for any non-empty name and a one-message list for null
            // or empty input.
            set { SetValue(() => ContactName, value, ValidateContact); }
        }

        [Column]
        public string ContactNumber
        {
            get { return GetValue(() => ContactNumber); }
            set { SetValue(() => ContactNumber, value); }
        }

        protected override void OnInit()
        {
            base.OnInit();

            InitProperty(() => ContactName);
            InitProperty(() => ContactNumber);
        }

        private static IList<string> ValidateContact(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return null;
            }

            var results = new List<string>();
            results.Add("Contact must not be empty");
            return results;
        }
    }
}
