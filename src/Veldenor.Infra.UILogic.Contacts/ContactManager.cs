/*
 * Looks up device contacts with the asynchronous Contacts search and places phone calls to them.
 * FindContact and LoadContacts start a search and pass the results to a callback from the
 * SearchCompleted handler. LoadContacts also caches the full list in _allContacts. CallContact
 * chooses a number, asking through the chooser service when there are several, and CallNow logs
 * the call and requests it.
 */
namespace Veldenor.Infra.UILogic.Contacts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Caliburn.Micro;
    using Helpers;
    using Microsoft.Phone.Tasks;
    using Microsoft.Phone.UserData;
    using Services;

    public class ContactManager : IContactManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IActionChooserService _actionChooserService;
        /// <summary>
        /// Null until the first LoadContacts search completes; after that, the cached result set is
        /// handed out without searching again.
        /// </summary>
        private IEnumerable<Contact> _allContacts;

        public ContactManager(IEventAggregator eventAggregator, IActionChooserService actionChooserService)
        {
            _eventAggregator = eventAggregator;
            _actionChooserService = actionChooserService;
        }

        public void FindContact(string contactName, string contactNumber, Action<Contact> completedHandler)
        {
            var contacts = new Contacts();
            contacts.SearchCompleted += (s, args) =>
            {
                var contact = args.Results.FirstOrDefault();
                // When a number is given, the first result matched by name is replaced by the
                // first result with an exact string match on a number. So a name match whose
                // numbers don't match yields null; for example, two results where only the second
                // holds the number give the second.
                if (contactNumber != null)
                {
                    contact = args.Results.Where(x => x.PhoneNumbers.Any(y => y.PhoneNumber == contactNumber)).FirstOrDefault();
                }
                completedHandler(contact);
            };
            contacts.SearchAsync(contactName, FilterKind.DisplayName, null);
        }

        public void CallContact(Contact contact)
        {
            // A null contact, or one without numbers, is ignored.
            if ((contact != null) && (contact.PhoneNumbers.Count() > 0))
            {
                if (contact.PhoneNumbers.Count() > 1)
                {
                    var chooser = _actionChooserService.Start();
                    foreach (var number in contact.PhoneNumbers)
                    {
                        // Each option's lambda captures the number of its own iteration, so it
                        // dials that number.
                        chooser.AddOption(number.Kind.ToString() + ' ' + number.PhoneNumber,
                                          () => CallNow(contact.DisplayName, number.PhoneNumber));
                    }
                    chooser.Show();
                }
                else
                {
                    // With exactly one number, it is dialled directly without a chooser.
                    this.CallNow(contact.DisplayName, contact.PhoneNumbers.First().PhoneNumber);
                }
            }
        }

        public void LoadContacts(Action<IEnumerable<Contact>> completedHandler = null)
        {
            // Calls that arrive before the first search completes still find the cache null, so
            // each starts its own search.
            if (_allContacts == null)
            {
                var contacts = new Contacts();
                contacts.SearchCompleted += (s, args) =>
                {
                    _allContacts = args.Results;
                    if (completedHandler != null)
                    {
                        completedHandler(args.Results);
                    }
                };
                // A null filter with FilterKind.None asks for every contact.
                contacts.SearchAsync(null, FilterKind.None, null);
            }
            else
            {
                if (completedHandler != null)
                {
                    completedHandler(_allContacts);
                }
            }
        }

        private void CallNow(string displayName, string phoneNumber)
        {
            AuditHelper.LogEvent("User is making a phone call");
            _eventAggregator.RequestTask<PhoneCallTask>(task =>
            {
                task.DisplayName = displayName;
                task.PhoneNumber = phoneNumber;
            });
        }
    }
}
