/*
 * Declares one operation that sets the count shown on the main tile.
 */
namespace Veldenor.Infra.Logic
{
    public interface ISimpleTileUpdater
    {
        void UpdateMainTileCount(int count);
    }
}
