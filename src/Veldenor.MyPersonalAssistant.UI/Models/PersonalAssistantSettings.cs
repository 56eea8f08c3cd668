/*
 * User settings for the assistant, held as observable properties on a NotifyingObject: whether
 * birthday reminders are created automatically, a day count for birthday reminders, and whether
 * each of three reminder kinds gets a live tile. Each property reads and writes through GetValue
 * and SetValue, keyed by a property expression, and OnInit registers all five with InitProperty.
 * HomeViewModel listens to this object's PropertyChanged and resyncs automatic reminders on any
 * change.
 */
using Veldenor.Infra.DM;
using Veldenor.Infra.UILogic.Services;

namespace Veldenor.MyPersonalAssistant.UI.Models
{
    public class PersonalAssistantSettings : NotifyingObject
    {
        public PersonalAssistantSettings()
        {
            // A freshly built instance starts with a day count of 0.
            NumDaysBeforeBirthdayReminders = 0;
        }

        public bool AutoCreateBirthdayReminders
        {
            get { return GetValue(() => AutoCreateBirthdayReminders); }
            set { SetValue(() => AutoCreateBirthdayReminders, value); }
        }

        public int NumDaysBeforeBirthdayReminders
        {
            get { return GetValue(() => NumDaysBeforeBirthdayReminders); }
            set { SetValue(() => NumDaysBeforeBirthdayReminders, value); }
        }

        public bool ShowRegularReminderLiveTile
        {
            get { return GetValue(() => ShowRegularReminderLiveTile); }
            set { SetValue(() => ShowRegularReminderLiveTile, value); }
        }

        public bool ShowCallReminderLiveTile
        {
            get { return GetValue(() => ShowCallReminderLiveTile); }
            set { SetValue(() => ShowCallReminderLiveTile, value); }
        }

        public bool ShowBirthdayReminderLiveTile
        {
            get { return GetValue(() => ShowBirthdayReminderLiveTile); }
            set { SetValue(() => ShowBirthdayReminderLiveTile, value); }
        }

        protected override void OnInit()
        {
            InitProperty(() => AutoCreateBirthdayReminders);
            InitProperty(() => NumDaysBeforeBirthdayReminders);

            InitProperty(() => ShowRegularReminderLiveTile);
            InitProperty(() => ShowCallReminderLiveTile);
            InitProperty(() => ShowBirthdayReminderLiveTile);
        }
    }
}
