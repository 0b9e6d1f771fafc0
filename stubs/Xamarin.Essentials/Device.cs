// Stand-in for the four Xamarin.Essentials members that the app calls: off a phone there is no
// dialer, GPS, geocoder or display, so the dialled numbers are recorded and the host sets the
// location, its placemarks and the display size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : Exception
    {
    }

    public static class PhoneDialer
    {
        public static List<string> Dialled { get; } = new List<string>();

        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            Dialled.Add(number);
        }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The device's location; null when it has no fix.</summary>
        public static Location Current { get; set; }

        public static Task<Location> GetLocationAsync() => Task.FromResult(Current);
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string PostalCode { get; set; }
    }

    public static class Geocoding
    {
        /// <summary>The places the geocoder knows.</summary>
        public static List<Placemark> Places { get; } = new List<Placemark>();

        /// <summary>The known places nearest first.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            return Task.FromResult<IEnumerable<Placemark>>(Places.OrderBy(p =>
                Math.Pow(p.Location.Latitude - latitude, 2) + Math.Pow(p.Location.Longitude - longitude, 2)).ToList());
        }
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density = 1)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 1920);
    }
}
