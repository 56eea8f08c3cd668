namespace Veldenor.Infra.Data.ObjectStores
{
    /// <summary>
    /// T needs a parameterless constructor so that a default object can be made when the store is
    /// empty.
    /// </summary>
    public interface ISingleObjectStore<T> where T : class, new()
    {
        /// <summary>
        /// Gets the single object that this store contains.
        /// </summary>
        T Obj { get; }

        /// <summary>
        /// Apply the change made in the store and persist them to
        /// its underlying content-management by calling the SubmitChanges method
        /// on the underlying store.
        /// </summary>
        void ApplyChanges();
    }
}
