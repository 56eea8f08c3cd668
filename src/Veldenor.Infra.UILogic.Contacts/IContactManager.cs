/*
 * Contract for finding, loading and calling device contacts; lookups report their results through
 * callbacks rather than return values.
 */
namespace Veldenor.Infra.UILogic.Contacts
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Phone.UserData;

    public interface IContactManager
    {
        void FindContact(string contactName, string contactNumber, Action<Contact> completedHandler);

        void CallContact(Contact contact);

        void LoadContacts(Action<IEnumerable<Contact>> completedHandler = null);
    }
}
