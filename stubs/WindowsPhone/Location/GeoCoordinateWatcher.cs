// Stand-in for the phone's location service: the watcher reports the position the host was given
// (PhoneHost.GpsPosition, "latitude,longitude"), and nothing when it was given none.
using System;
using System.Globalization;
using WindowsPhone.Host;

namespace System.Device.Location
{
    public enum GeoPositionAccuracy
    {
        Default,
        High
    }

    public class GeoCoordinate
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string ToString()
        {
            return Latitude.ToString(CultureInfo.InvariantCulture) + ", " + Longitude.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class GeoPosition<T>
    {
        public GeoPosition(DateTimeOffset timestamp, T location)
        {
            Timestamp = timestamp;
            Location = location;
        }

        public DateTimeOffset Timestamp { get; private set; }

        public T Location { get; private set; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

        public GeoPosition<T> Position { get; private set; }
    }

    public class GeoCoordinateWatcher
    {
        public GeoCoordinateWatcher(GeoPositionAccuracy desiredAccuracy)
        {
        }

        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        /// <summary>
        /// Reports the host's position at once, stamped with the time of the reading.
        /// </summary>
        public void Start()
        {
            var position = PhoneHost.GpsPosition;
            if (string.IsNullOrWhiteSpace(position) || PositionChanged == null)
            {
                return;
            }
            var parts = position.Split(',');
            var location = new GeoCoordinate
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            };
            PositionChanged(this, new GeoPositionChangedEventArgs<GeoCoordinate>(new GeoPosition<GeoCoordinate>(DateTimeOffset.Now, location)));
        }

        /// <summary>
        /// Nothing to stop: a reading is only reported inside Start.
        /// </summary>
        public void Stop()
        {
        }
    }
}
