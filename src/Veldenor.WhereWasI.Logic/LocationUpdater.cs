/*
 * Records the device's current position in a store of location logs, skipping it when it matches
 * the most recent entry. UpdateLocation reads the newest log by Created, then starts a
 * GeoCoordinateWatcher. Its PositionChanged handler compares the reported coordinates with that
 * log, saves a new LocationLog if they differ, and calls the completion callback. The method
 * returns right after starting the watcher, so the save and the callback happen later, inside the
 * event.
 */
using System;
using System.Linq;
using System.Device.Location;
using Veldenor.Infra.Data.ObjectStores;
using Veldenor.Infra.Data.ObjectStores.Database;
using Veldenor.WhereWasI.Model;

namespace Veldenor.WhereWasI.Logic
{
    public class LocationUpdater : ILocationUpdater
    {
        #region Members

        private readonly IObjectStore<LocationLog> _objectStore;

        #endregion
        #region Interface

        public LocationUpdater()
        {
            _objectStore = new DatabaseObjectStore<LocationLog>();
        }

        public void UpdateLocation(Action completedHandler)
        {
            // get latest updated location
            var location = _objectStore.AllObjects.OrderByDescending(x => x.Created).FirstOrDefault();

            // get current location
            var watcher = new GeoCoordinateWatcher(GeoPositionAccuracy.Default);

            // set callback
            watcher.PositionChanged +=
                (sender, args) =>
                    {
                        // Stopped first so the watcher stops reporting once this reading is being
                        // handled.
                        watcher.Stop();

                        // is this a new position?
                        if (location == null ||
                            location.Latitude != args.Position.Location.Latitude ||
                            location.Longitude != args.Position.Location.Longitude)
                        {
                            // save the new location
                            location = new LocationLog
                            {
                                Latitude = args.Position.Location.Latitude, 
                                Longitude = args.Position.Location.Longitude, 
                                Created = args.Position.Timestamp.DateTime
                            };
                            _objectStore.AddObject(location);
                            _objectStore.SubmitChanges();
                        }

                        // done
                        if (completedHandler != null)
                        {
                            // Runs whether or not a new log was saved, so callers learn the
                            // reading finished even when nothing changed.
                            completedHandler();
                        }
                    };

            // start location updater
            watcher.Start();
        }

        #endregion
    }
}
