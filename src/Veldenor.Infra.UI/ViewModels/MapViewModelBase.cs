/*
 * Holds the map state a page binds to: a location, where null shows no point, and a zoom level.
 * Each setter stores the value and then raises a change notification so the view redraws. Derived
 * pages supply their location settings.
 */
using System.Device.Location;
using Caliburn.Micro;
using Veldenor.Infra.UI.Models;

namespace Veldenor.Infra.UI.ViewModels
{
    /// <summary>
    /// A page that shows a location on a map; a null location shows none.
    /// </summary>
    public abstract class MapViewModelBase : Screen
    {
        private GeoCoordinate _location;
        private double _zoomLevel;

        public GeoCoordinate Location
        {
            get { return _location; }
            set
            {
                // The value is stored without comparing it to the old one, so assigning the same
                // location still raises a notification.
                _location = value;
                NotifyOfPropertyChange(() => Location);
            }
        }

        public double ZoomLevel
        {
            get { return _zoomLevel; }
            set
            {
                _zoomLevel = value;
                NotifyOfPropertyChange(() => ZoomLevel);
            }
        }

        protected abstract LocationSettingsBase Settings { get; }
    }
}
