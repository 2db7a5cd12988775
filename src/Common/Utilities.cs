using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DorraLio.Common
{
    public static class Utilities
    {
        /// <summary>
        /// The phone's current location: the last known one, else a fresh fix.
        /// Never null: (0, 0) when the location is unavailable, which the callers take as "no location".
        /// </summary>
        public static async Task<Location> GetCurrentLocationDetails()
        {
            try
            {
                // The last known location is tried first because it needs no new fix; it may be
                // old.
                Location location = await Geolocation.GetLastKnownLocationAsync();
                if (location == null)
                {
                    // This waits up to 10 seconds for a medium-accuracy fix and may still give
                    // null.
                    location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));
                }
                if (location != null)
                {
                    return location;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            // Also reached when a call throws.
            return new Location(0.0, 0.0);
        }
    }
}
