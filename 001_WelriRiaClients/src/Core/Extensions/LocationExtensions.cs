/*
 * Parses "latitude,longitude" text with invariant-culture numbers, so "47.6,-122.3" gives 47.6 and
 * -122.3.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Xamarin.Essentials;

namespace WelriRia.Clients.Core.Extensions
{
    public static class LocationExtensions
    {
        public static Location ParseLocation(this string location)
        {
            Location objLocation = new Location();

            try
            {
                // Empty pieces are dropped, and any pieces after the second are ignored.
                var split = location.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                objLocation.Latitude = Double.Parse(split[0], CultureInfo.InvariantCulture);
                objLocation.Longitude = Double.Parse(split[1], CultureInfo.InvariantCulture);

            }
            catch (Exception ex)
            {
                // On failure the partly filled Location is still returned, so "47.6" alone sets
                // only Latitude.
                System.Diagnostics.Debug.WriteLine($"Error parsing location: {ex}");
            }

            return objLocation;
        }
    }

}
