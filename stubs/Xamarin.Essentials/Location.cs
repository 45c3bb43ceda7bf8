// Stands in for Xamarin.Essentials' Location (a latitude/longitude pair), which the app parses
// from "lat,lon" text; the served package is a reference assembly built for phones.
namespace Xamarin.Essentials
{
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
