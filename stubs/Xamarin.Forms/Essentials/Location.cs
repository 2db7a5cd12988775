// Stand-in for Xamarin.Essentials: Location (real great-circle distance), Geolocation, Geocoding (the places in places.tsv), Permissions and Connectivity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum DistanceUnits { Kilometers, Miles }

    public class Location
    {
        const double EarthRadiusKm = 6371.0, KmPerMile = 1.609344;

        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public static double CalculateDistance(double latitudeStart, double longitudeStart, Location locationEnd, DistanceUnits units) =>
            CalculateDistance(latitudeStart, longitudeStart, locationEnd.Latitude, locationEnd.Longitude, units);

        /// <summary>Haversine distance over a sphere of the Earth's mean radius.</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            static double Rad(double deg) => deg * Math.PI / 180.0;
            double dLat = Rad(latitudeEnd - latitudeStart), dLon = Rad(longitudeEnd - longitudeStart);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                     + Math.Cos(Rad(latitudeStart)) * Math.Cos(Rad(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double km = EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / KmPerMile : km;
        }
    }

    public enum GeolocationAccuracy { Medium }

    public class GeolocationRequest
    {
        // The answer is the set location, whatever the accuracy or the time allowed.
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

    /// <summary>The phone's position is the environment variable DORRALIO_LOCATION ("lat,long"), read at each call; none when unset.</summary>
    public static class Geolocation
    {
        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Current());
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Current());

        static Location Current()
        {
            string value = Environment.GetEnvironmentVariable("DORRALIO_LOCATION");
            if (string.IsNullOrWhiteSpace(value)) return null;
            string[] parts = value.Split(',');
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double lat)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double lon))
                throw new FormatException("DORRALIO_LOCATION must be \"latitude,longitude\", not \"" + value + "\"");
            return new Location(lat, lon);
        }
    }

    /// <summary>The phone's geocoder: it resolves the name of a place in places.tsv, case and surrounding spaces aside;
    /// other text resolves to nothing (LocationViewModel then falls back to matching the showrooms' own text).</summary>
    public static class Geocoding
    {
        static readonly Lazy<Dictionary<string, Location>> Places = new Lazy<Dictionary<string, Location>>(LoadPlaces);

        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            if (address == null) throw new ArgumentNullException(nameof(address));
            return Task.FromResult(Places.Value.TryGetValue(address.Trim(), out Location place) ? new[] { place } : Enumerable.Empty<Location>());
        }

        static Dictionary<string, Location> LoadPlaces()
        {
            var places = new Dictionary<string, Location>(StringComparer.OrdinalIgnoreCase);
            using var reader = new StreamReader(typeof(Geocoding).Assembly.GetManifestResourceStream("Xamarin.Essentials.places.tsv"));
            for (string line; (line = reader.ReadLine()) != null;)
            {
                if (line.StartsWith("#") || line.Trim().Length == 0) continue;
                string[] fields = line.Split('\t');
                places[fields[0].Trim()] = new Location(double.Parse(fields[1], CultureInfo.InvariantCulture), double.Parse(fields[2], CultureInfo.InvariantCulture));
            }
            return places;
        }
    }

    public enum PermissionStatus { Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class LocationWhenInUse : BasePermission { }

        // The phone's user grants every permission asked for.
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);
    }

    public enum NetworkAccess { ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }
}
