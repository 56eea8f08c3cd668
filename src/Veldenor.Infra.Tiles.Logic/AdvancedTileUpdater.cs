using Microsoft.Phone.Shell;
using Veldenor.Infra.Logic;
using System;
using System.Linq;

namespace Veldenor.Infra.Tiles.Logic
{
    /// <summary>
    /// Adds tile lookup, creation and removal keyed by navigation URI on top of the simple
    /// updater's behaviour.
    /// </summary>
    public class AdvancedTileUpdater : SimpleTileUpdater , IAdvancedTileUpdater
    {
        /// <summary>
        /// Checks if a tile exists using its URI.
        /// </summary>
        /// <param name="uri">URI that is used for the tile navigation action.</param>
        /// <returns>True if such tile exists. False otherwise.</returns>
        public bool DoesTileExist(Uri uri)
        {
            // Uri equality compares the full URI, so a query string or case difference in the path
            // makes a different tile.
            return ShellTile.ActiveTiles.Any(x => x.NavigationUri == uri);
        }

        /// <summary>
        /// Creates a new standard tile.
        /// </summary>
        /// <param name="uri">URI that will be used as a navigation target by the tile.</param>
        /// <param name="title">Title of the tile.</param>
        /// <param name="backgroundImageUri">URI of the image to use as tile's background image.</param>
        public void AddTile(Uri uri, string title, Uri backgroundImageUri)
        {
            var tileData = new StandardTileData
            {
                Title = title,
                BackgroundImage = backgroundImageUri
            };

            // Creates a tile pointing into this app; the URI is also the key the other methods use
            // to find it.
            ShellTile.Create(uri, tileData);
        }

        /// <summary>
        /// Removes a standard tile.
        /// </summary>
        /// <param name="uri">URI of tile to remove.</param>
        public void RemoveTile(Uri uri)
        {
            // A missing tile is ignored, so removing twice does nothing the second time.
            if (DoesTileExist(uri))
            {
                // Deletes only the first tile with this URI; duplicates stay pinned.
                ShellTile.ActiveTiles.First(x => x.NavigationUri == uri).Delete();
            }
        }
    }
}
