/*
 * Keeps every object of type T in an in-memory list that is loaded once from an isolated storage
 * file when the store is constructed. Adds, removes and queries work only on that list.
 * SubmitChanges rewrites the whole file from the list with a DataContractSerializer, so changes
 * are lost unless it is called. Save and load build the same path from the metadata provider and
 * T's name.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization;

namespace Veldenor.Infra.Data.ObjectStores.IsolatedStorage
{
    public class IsolatedStorageObjectStore<T> : IObjectStore<T> where T : class
    {
        #region Fields

        private readonly string _storeName;
        private readonly string _extension;
        /// <summary>
        /// Working copy of the file's contents; it is the only state shared between loading,
        /// editing and saving.
        /// </summary>
        private readonly IList<T> _allObjects;

        #endregion

        public IsolatedStorageObjectStore(IStoreMetadataProvider storeMetadataProvider)
        {
            _storeName = storeMetadataProvider.StoreName;
            _extension = storeMetadataProvider.StoreExtension;
            _allObjects = LoadObjects(_storeName, _extension);
        }

        #region Implementation of IObjectStore<T>

        public IEnumerable<T> AllObjects
        {
            get { return _allObjects; }
        }

        public void AddObject(T obj)
        {
            _allObjects.Add(obj);
        }

        public void RemoveObject(T obj)
        {
            // List removal uses T's equality and does nothing if the object is absent.
            _allObjects.Remove(obj);
        }

        public IEnumerable<T> GetObjects(Func<T, bool> query)
        {
            return AllObjects.Where(query);
        }

        public void SubmitChanges()
        {
            SaveObjects(_storeName, _extension, _allObjects);
        }

        #endregion

        #region Serialization and Deserialization

        private static void SaveObjects(string storeName, string extension, IEnumerable<T> objects)
        {
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!file.DirectoryExists(storeName))
                {
                    file.CreateDirectory(storeName);
                }

                // For store name Data, extension xml and type Note, the path is Data\Notes.xml.
                string storeFile = typeof(T).Name + 's';

                string fullPath = string.Format(@"{0}\{1}.{2}", storeName, storeFile, extension);
                // FileMode.Create truncates any existing file, so the saved list replaces the
                // previous contents entirely.
                using (var stream = new IsolatedStorageFileStream(fullPath, System.IO.FileMode.Create, file))
                {
                    var serializer = new DataContractSerializer(typeof(IList<T>));
                    serializer.WriteObject(stream, objects);
                }
            }
        }

        private static IList<T> LoadObjects(string storeName, string extension)
        {
            // Stays an empty list when the file is missing or zero-length, so a first run starts
            // with no objects.
            IList<T> objects = new List<T>();
            string storeFile = typeof(T).Name + 's';

            string fullPath = string.Format(@"{0}\{1}.{2}", storeName, storeFile, extension);
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (file.FileExists(fullPath))
                {
                    using (var stream = new IsolatedStorageFileStream(fullPath, System.IO.FileMode.Open, file))
                    {
                        // An empty file is skipped rather than deserialized.
                        if (stream.Length > 0)
                        {
                            var serializer = new DataContractSerializer(typeof(IList<T>));
                            objects = serializer.ReadObject(stream) as IList<T>;
                        }
                    }
                }
            }

            return objects;
        }

        #endregion
    }
}
