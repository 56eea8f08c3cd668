/*
 * Reminder carrying only free text, with Description as its display value. Reminder's mapping
 * makes it discriminator code 1 and the default, so rows whose ReminderType matches no mapped code
 * load as this type. OnInit registers Description after the base properties.
 */
#region

using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Runtime.Serialization;

#endregion

namespace Veldenor.MyPersonalAssistant.Model
{
    [DataContract]
    public class RegularReminder : Reminder
    {
        public RegularReminder()
            : base("reminder")
        {
        }

        [Column]
        public string Description
        {
            get { return GetValue(() => Description); }
            set { SetValue(() => Description, value, ValidateDescription); }
        }

        public override string DisplayValue
        {
            get { return Description; }
        }

        protected override void OnInit()
        {
            base.OnInit();

            InitProperty(() => Description);
        }

        /// <summary>
        /// Null signals valid. Null or empty text yields a single message, while whitespace-only
        /// text passes.
        /// </summary>
        private static IList<string> ValidateDescription(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return null;
            }

            var results = new List<string>();
            results.Add("Description must not be empty");
            return results;
        }
    }
}
