/*
 * Names the folder and file extension used for an isolated storage file.
 */
namespace Veldenor.Infra.Data.ObjectStores
{
    public interface IStoreMetadataProvider
    {
        string StoreName { get; }
        string StoreExtension { get; }
    }
}
