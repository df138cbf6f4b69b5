// Stand-in for Plugin.Geolocator: the last known position is read from TORDARIO_GPS as
// "lat,lon" (invariant culture), 0,0 when unset; with no map service here, looking up the
// addresses of a position finds none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>
    /// Gives the position from TORDARIO_GPS, or 0,0 when it is unset, where the plugin can return
    /// null. It never finds an address, where the plugin asks the platform geocoder.
    /// </summary>
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class Address
    {
        public string Thoroughfare { get; set; }

        public string SubThoroughfare { get; set; }

        public string SubLocality { get; set; }

        public string Locality { get; set; }

        public string AdminArea { get; set; }

        public string CountryName { get; set; }
    }

    public interface IGeolocator
    {
        Task<Position> GetLastKnownLocationAsync();

        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new EnvGeolocator();
    }

    internal class EnvGeolocator : IGeolocator
    {
        public Task<Position> GetLastKnownLocationAsync()
        {
            string gps = Environment.GetEnvironmentVariable("TORDARIO_GPS");
            if (string.IsNullOrEmpty(gps))
            {
                return Task.FromResult(new Position(0, 0));
            }
            string[] parts = gps.Split(',');
            return Task.FromResult(new Position(
                double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
        }

        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
        {
            return Task.FromResult<IEnumerable<Address>>(new List<Address>());
        }
    }
}
