/*
 * Pairs a display name with a map source, Bing or OpenStreetMap, for choosing a map provider.
 */
using Veldenor.Infra.DM;

namespace Veldenor.WhereWasI.UI.Models
{
    public enum MapSource
    {
        Bing,
        OpenStreetMap,
    }

    public class MapEngine
    {
        public string DisplayName { get; set; }

        public MapSource Value { get; set; }
    }
}
