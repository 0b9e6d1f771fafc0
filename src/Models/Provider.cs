using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// A provider found by the provider search, with its locations.
    /// </summary>
    public class Provider
    {
        public string Name { get; set; }

        public List<Location> Locations { get; set; }
    }
}
