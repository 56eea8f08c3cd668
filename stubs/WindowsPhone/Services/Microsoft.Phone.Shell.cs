// Stand-in for the phone's start-screen tiles: the app tile (URI without '?') and the pinned
// secondary tiles, kept in the app's folder so they persist between starts.
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsPhone.Host;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public int? Count { get; set; }

        public Uri BackgroundImage { get; set; }
    }

    public class ShellTile
    {
        private class TileRecord
        {
            public string Uri { get; set; }
            public string Title { get; set; }
            public int? Count { get; set; }
            public string BackgroundImage { get; set; }
        }

        private readonly TileRecord _record;

        private ShellTile(TileRecord record)
        {
            _record = record;
        }

        /// <summary>
        /// The pinned tiles, the app tile ("/") first.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return Load().Select(x => new ShellTile(x)).ToList(); }
        }

        public Uri NavigationUri
        {
            get { return PhoneHost.ToUri(_record.Uri); }
        }

        public string Title
        {
            get { return _record.Title; }
        }

        public int? Count
        {
            get { return _record.Count; }
        }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            var tiles = Load();
            if (tiles.Any(x => x.Uri == navigationUri.OriginalString))
            {
                throw new InvalidOperationException("Tiles can only be created once for each unique NavigationUri.");
            }
            var record = new TileRecord { Uri = navigationUri.OriginalString };
            Apply(record, initialData);
            tiles.Add(record);
            // This stub stays in the app after pinning; on the phone creating a secondary tile
            // leaves the app and shows the start screen.
            Save(tiles);
        }

        /// <summary>
        /// Changes the values the data sets; values left null keep what the tile shows.
        /// </summary>
        public void Update(ShellTileData data)
        {
            var tiles = Load();
            var record = tiles.First(x => x.Uri == _record.Uri);
            Apply(record, data);
            Apply(_record, data);
            Save(tiles);
        }

        public void Delete()
        {
            var tiles = Load();
            tiles.RemoveAll(x => x.Uri == _record.Uri);
            Save(tiles);
        }

        private static void Apply(TileRecord record, ShellTileData data)
        {
            if (data.Title != null)
            {
                record.Title = data.Title;
            }
            var standard = data as StandardTileData;
            if (standard != null && standard.Count != null)
            {
                record.Count = standard.Count;
            }
            if (standard != null && standard.BackgroundImage != null)
            {
                record.BackgroundImage = standard.BackgroundImage.OriginalString;
            }
        }

        private static List<TileRecord> Load()
        {
            return PhoneHost.LoadList("__Tiles.json", new List<TileRecord> { new TileRecord { Uri = "/" } });
        }

        private static void Save(List<TileRecord> tiles)
        {
            PhoneHost.SaveList("__Tiles.json", tiles);
        }
    }
}
