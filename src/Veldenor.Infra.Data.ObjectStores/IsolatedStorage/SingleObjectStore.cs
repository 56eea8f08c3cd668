using System.Linq;

namespace Veldenor.Infra.Data.ObjectStores.IsolatedStorage
{
    /// <summary>
    /// A class that wraps a store that was created to store multiple objects
    /// to serve as a single object.
    /// </summary>
    public class SingleObjectStore<T> : ISingleObjectStore<T> where T : class, new()
    {
        private readonly IObjectStore<T> _objectStore;
        private T _obj;

        public SingleObjectStore(IObjectStore<T> objectStore)
        {
            _objectStore = objectStore;
        }

        public T Obj
        {
            get { return GetOrCreateObject(); }
        }

        public void ApplyChanges()
        {
            _objectStore.SubmitChanges();
        }

        private T GetOrCreateObject()
        {
            // The first object found is cached, so later reads see the same instance and its
            // edits.
            if (_obj != null)
            {
                return _obj;
            }

            var allObjects = _objectStore.AllObjects;
            // Null is checked because AllObjects may return null, depending on the wrapped store.
            if (allObjects != null && allObjects.Any())
            {
                _obj = allObjects.First();
            }
            else
            {
                // Create the new object and add it, so ApplyChanges persists it
                _obj = new T();
                _objectStore.AddObject(_obj);
            }

            return _obj;
        }
    }
}
