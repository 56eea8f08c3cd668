/*
 * Builds tile data holding only a Count and applies it to the first active shell tile whose
 * navigation URI has no query mark.
 */
namespace Veldenor.Infra.Logic
{
    using System.Linq;
    using Microsoft.Phone.Shell;

    public class SimpleTileUpdater : ISimpleTileUpdater
    {
        public void UpdateMainTileCount(int count)
        {
            var tileData = new StandardTileData
                               {
                                   Count = count,
                               };

            // Contains('?') here is the LINQ character search; First throws
            // InvalidOperationException if every active tile's URI contains a '?'.
            ShellTile.ActiveTiles.First(
                tile => !tile.NavigationUri.OriginalString.Contains('?')).Update(tileData);
        }
    }
}
