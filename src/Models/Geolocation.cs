namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Geolocation Class
    /// </summary>
    public class Geolocation
    {
        /// <summary>
        /// Gets or sets the City
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the Zip
        /// </summary>
        public string Zip { get; set; }
    }
}
