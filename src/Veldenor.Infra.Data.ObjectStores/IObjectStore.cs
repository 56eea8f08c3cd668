using System;
using System.Collections.Generic;

namespace Veldenor.Infra.Data.ObjectStores
{
    /// <summary>
    /// Store that is capable of saving and querying a certain type of objects.
    /// </summary>
    /// <typeparam name="T">The type of object to store.</typeparam>
    public interface IObjectStore<T> where T : class
    {
        /// <summary>
        /// Gets all the objects in the store.
        /// </summary>
        IEnumerable<T> AllObjects { get; }

        /// <summary>
        /// Adds an object to the store. 
        /// Calling SubmitChanges is required in order to persist the store
        /// to its underlying content-management.
        /// </summary>
        /// <param name="obj">The object to add.</param>
        void AddObject(T obj);

        /// <summary>
        /// Removes an object from the store. 
        /// Calling SubmitChanges is required in order to persist the store
        /// to its underlying content-management and delete it permanently.
        /// </summary>
        /// <param name="obj">The object to remove.</param>
        void RemoveObject(T obj);

        /// <summary>
        /// Queries the store with a query function.
        ///  </summary>
        /// <param name="query">The query function to use. </param>
        /// <returns>A list of all the items that answer the query function.</returns>
        IEnumerable<T> GetObjects(Func<T, bool> query);


        /// <summary>
        /// Submit the changes made in the store and persist them to
        /// its underlying content-management.
        /// </summary>
        void SubmitChanges();
    }
}
