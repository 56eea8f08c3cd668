/*
 * Persists objects of type T in a LINQ to SQL database file per type, creating that database when
 * a store is constructed and none exists yet. Adds and removes are only queued on the context's
 * table until SubmitChanges writes them out together.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldenor.Infra.Data.ObjectStores.Database
{
    public class DatabaseObjectStore<T> : IObjectStore<T> where T : class
    {
        #region Fields

        private readonly ObjectDataContext<T> _context;

        #endregion

        public DatabaseObjectStore()
        {
            _context = new ObjectDataContext<T>(ObjectDataContext<T>.DbConnectionString);

            if (!_context.DatabaseExists())
            {
                _context.CreateDatabase();
            }
        }

        #region Implementation of IObjectStore<T>

        public IEnumerable<T> AllObjects
        {
            get { return _context.Objects; }
        }

        public void AddObject(T obj)
        {
            _context.Objects.InsertOnSubmit(obj);
        }

        public void RemoveObject(T obj)
        {
            _context.Objects.DeleteOnSubmit(obj);
        }

        public IEnumerable<T> GetObjects(Func<T, bool> query)
        {
            // Because the query is a Func rather than an expression, this binds to
            // Enumerable.Where, so all rows are loaded and filtered in memory.
            return _context.Objects.Where(query);
        }

        public void SubmitChanges()
        {
            _context.SubmitChanges();
        }

        #endregion
    }
}
