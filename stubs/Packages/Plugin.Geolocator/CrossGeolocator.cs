// Stand-in for the Xam.Plugin.Geolocator package and the phone's GPS (not served here): the
// position comes from the CYRIBEX_GPS setting ("lat,lon"); unset means location is off. Reverse
// geocoding finds the nearest town of a small table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Address
    {
        public string Locality { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocatorImplementation
    {
        private static readonly Address[] Towns =
        {
            new Address { Locality = "Casablanca", Latitude = 33.5731, Longitude = -7.5898 },
            new Address { Locality = "Rabat", Latitude = 34.0209, Longitude = -6.8416 },
            new Address { Locality = "Marrakech", Latitude = 31.6295, Longitude = -7.9811 },
            new Address { Locality = "Fès", Latitude = 34.0331, Longitude = -5.0003 },
            new Address { Locality = "Tanger", Latitude = 35.7595, Longitude = -5.8340 },
            new Address { Locality = "Agadir", Latitude = 30.4278, Longitude = -9.5981 },
            new Address { Locality = "Oujda", Latitude = 34.6814, Longitude = -1.9086 },
        };

        private static string Setting => Environment.GetEnvironmentVariable("CYRIBEX_GPS");

        /// <summary>
        /// This stub always returns true, whereas the plugin checks the device for a location
        /// provider.
        /// </summary>
        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => !string.IsNullOrWhiteSpace(Setting);

        /// <summary>
        /// This stub ignores the timeout, whereas the plugin waits at most that long for a fix.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var parts = (Setting ?? "").Split(',');
            if (parts.Length != 2)
                throw new InvalidOperationException("CYRIBEX_GPS must be \"latitude,longitude\".");
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)
            });
        }

        /// <summary>
        /// This stub always returns exactly one address, the nearest town in the table however far
        /// away it is, whereas the plugin asks the platform's geocoder.
        /// </summary>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position)
        {
            var nearest = Towns.OrderBy(t => Distance(position, t)).First();
            return Task.FromResult<IEnumerable<Address>>(new[] { nearest });
        }

        /// <summary>Great-circle distance in kilometres (haversine).</summary>
        private static double Distance(Position p, Address a)
        {
            double Rad(double d) => d * Math.PI / 180;
            var dLat = Rad(a.Latitude - p.Latitude);
            var dLon = Rad(a.Longitude - p.Longitude);
            var h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Rad(p.Latitude)) * Math.Cos(Rad(a.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(h));
        }
    }
}
