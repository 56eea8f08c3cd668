/*
 * Shared base for contact-reminder detail screens that adds a Call action. Call looks up the
 * reminder's contact by stored name and number. The lookup's callback then places the call or
 * shows a message box if the contact is missing or has no numbers, and logs each outcome.
 */
using System;
using System.Linq;
using Microsoft.Phone.UserData;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using Caliburn.Micro;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.ShowReminderDetails
{
    public abstract class ShowCallReminderDetailsViewModelBase<TReminder> : ShowReminderDetailsViewModelBase<TReminder>
        where TReminder : ContactReminder
    {
        private readonly IContactManager _contactManager;

        protected ShowCallReminderDetailsViewModelBase(IPersonalAssistantReminderManager reminderManager, INavigationService navigationService, IContactManager contactManager)
            : base(reminderManager, navigationService)
        {
            _contactManager = contactManager;
        }

        public void Call()
        {
            _contactManager.FindContact(Reminder.ContactName, Reminder.ContactNumber, CallContact);
        }

        private void CallContact(Contact contact)
        {
            if (contact != null)
            {
                // A contact that is found may still have no numbers, so this is checked before
                // calling.
                if (contact.PhoneNumbers.Count() > 0)
                {
                    _contactManager.CallContact(contact);
                    AuditHelper.LogEvent("Calling contact in a call reminder");
                }
                else
                {
                    System.Windows.MessageBox.Show("This contact has no phone numbers");
                    AuditHelper.LogEvent("Tried to call contact in a call reminder, but contact has no numbers");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Could not find contact in the contact list");
                AuditHelper.LogEvent("Tried to call contact in a call reminder, but contact wasn't found");
            }
        }
    }
}
