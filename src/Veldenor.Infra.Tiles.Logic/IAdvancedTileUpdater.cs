/*
 * Declares tile operations keyed by navigation URI (existence check, creation, removal), extending
 * the simple tile updater contract.
 */
using Veldenor.Infra.Logic;
using System;

namespace Veldenor.Infra.Tiles.Logic
{
    public interface IAdvancedTileUpdater : ISimpleTileUpdater
    {
        bool DoesTileExist(Uri uri);
        void AddTile(Uri uri, string title, Uri backgroundImageUri);
        void RemoveTile(Uri uri);
    }
}
