/*
 * Adds contact selection to reminder editing. The selected Contact is written back into the
 * reminder's ContactName and ContactNumber. On initialization the full contact list is loaded for
 * picking, and a reminder that already names a contact has that contact looked up and selected.
 * Setting Contact, whether by the user or by the lookup callback, always rewrites both reminder
 * fields, so a Reminder must already be loaded when that happens.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Phone.UserData;
using Veldenor.Infra.UILogic.Contacts;
using Veldenor.Infra.UILogic.Helpers;
using Veldenor.MyPersonalAssistant.Model;
using Veldenor.MyPersonalAssistant.UI.Services;
using System.Threading;
using System.Threading.Tasks;

namespace Veldenor.MyPersonalAssistant.UI.ViewModels.EditReminder
{
    public abstract class EditContactReminderViewModelBase<TReminder> : EditReminderViewModelBase<TReminder>
        where TReminder : ContactReminder
    {
        private readonly IContactManager _contactManager;

        private Contact _contact;
        public Contact Contact
        {
            get
            {
                return _contact;
            }
            set
            {
                _contact = value;
                NotifyOfPropertyChange(() => Contact);
                UpdateReminder();
            }
        }

        private IEnumerable<Contact> _allContacts;
        public IEnumerable<Contact> AllContacts
        {
            get
            {
                return _allContacts;
            }
            set
            {
                _allContacts = value;
                NotifyOfPropertyChange(() => AllContacts);
            }
        }

        protected EditContactReminderViewModelBase(IPersonalAssistantReminderManager reminderManager,
            INavigationService navigationService,
            IContactManager contactManager) : base(reminderManager, navigationService)
        {
            _contactManager = contactManager;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Awaited first so the base has loaded or created Reminder before FindContact's
            // callback sets Contact, whose setter writes into Reminder.
            await base.OnInitializeAsync(cancellationToken);

            _contactManager.LoadContacts(contacts => AllContacts = contacts);

            // A new reminder has no contact name yet, so there is nothing to look up and Contact
            // stays null.
            if (Reminder != null && Reminder.ContactName != null)
            {
                _contactManager.FindContact(Reminder.ContactName, Reminder.ContactNumber,
                    contact => Contact = contact);
            }
        }

        private void UpdateReminder()
        {
            // Both fields are cleared before the null check, so a missing contact leaves the
            // reminder with no name and no number rather than values from a previous contact.
            Reminder.ContactName = null;
            Reminder.ContactNumber = null;

            if (_contact == null)
            {
                MessageBox.Show("Could not find contact in the contact list");
                AuditHelper.LogEvent("Tried to edit a call reminder, but contact wasn't found");
                return;
            }

            Reminder.ContactName = _contact.DisplayName;

            // Only the first phone number is kept; a contact with no numbers leaves ContactNumber
            // null.
            ContactPhoneNumber phoneNumber = _contact.PhoneNumbers.FirstOrDefault();
            if (phoneNumber != null)
            {
                Reminder.ContactNumber = phoneNumber.PhoneNumber;
            }
        }
    }
}
