// Stand-in for the phone's contacts: read from the contacts file the host was given
// (PhoneHost.ContactsFile) and searched for real.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using WindowsPhone.Host;

namespace Microsoft.Phone.UserData
{
    public enum FilterKind
    {
        None,
        PinnedToStart,
        EmailAddress,
        PhoneNumber,
        DisplayName
    }

    public enum PhoneNumberKind
    {
        Mobile,
        Home,
        Work,
        Company,
        Pager,
        HomeFax,
        WorkFax
    }

    public class ContactPhoneNumber
    {
        public string PhoneNumber { get; internal set; }

        public PhoneNumberKind Kind { get; internal set; }
    }

    public class Contact
    {
        public string DisplayName { get; internal set; }

        public IEnumerable<ContactPhoneNumber> PhoneNumbers { get; internal set; }

        public IEnumerable<DateTime> Birthdays { get; internal set; }
    }

    public class ContactsSearchEventArgs : EventArgs
    {
        public string Filter { get; internal set; }

        public FilterKind FilterKind { get; internal set; }

        public object State { get; internal set; }

        public IEnumerable<Contact> Results { get; internal set; }
    }

    public class Contacts
    {
        public event EventHandler<ContactsSearchEventArgs> SearchCompleted;

        /// <summary>
        /// Searches the contacts file and raises SearchCompleted before returning. A display name
        /// matches when it contains the filter (any case); no filter or FilterKind.None gives all.
        /// </summary>
        public void SearchAsync(string filter, FilterKind filterKind, object state)
        {
            var results = ReadContacts().Where(x => Matches(x, filter, filterKind)).ToList();
            if (SearchCompleted != null)
            {
                SearchCompleted(this, new ContactsSearchEventArgs { Filter = filter, FilterKind = filterKind, State = state, Results = results });
            }
        }

        private static bool Matches(Contact contact, string filter, FilterKind filterKind)
        {
            // With FilterKind.PhoneNumber or EmailAddress and a non-empty filter, no contact
            // matches in this stub, whereas the phone searches those fields.
            if (filterKind == FilterKind.None || string.IsNullOrEmpty(filter))
            {
                return true;
            }
            // The apps search by display name or for all contacts.
            return filterKind == FilterKind.DisplayName && contact.DisplayName.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// One contact a line: "Display Name;kind:number,kind:number;yyyy-MM-dd".
        /// </summary>
        private static List<Contact> ReadContacts()
        {
            var contacts = new List<Contact>();
            var path = PhoneHost.ContactsFile;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return contacts;
            }
            foreach (var line in File.ReadAllLines(path).Where(x => x.Trim().Length > 0))
            {
                var parts = line.Split(';');
                var numbers = parts.Length > 1 ? parts[1] : "";
                var birthday = parts.Length > 2 ? parts[2].Trim() : "";
                contacts.Add(new Contact
                {
                    DisplayName = parts[0].Trim(),
                    PhoneNumbers = numbers.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                        .Select(x => x.Split(':', 2))
                        .Select(x => new ContactPhoneNumber
                        {
                            Kind = (PhoneNumberKind)Enum.Parse(typeof(PhoneNumberKind), x[0].Trim(), true),
                            PhoneNumber = x[1].Trim()
                        })
                        .ToList(),
                    Birthdays = birthday.Length == 0
                        ? new List<DateTime>()
                        : new List<DateTime> { DateTime.ParseExact(birthday, "yyyy-MM-dd", CultureInfo.InvariantCulture) }
                });
            }
            return contacts;
        }
    }
}
