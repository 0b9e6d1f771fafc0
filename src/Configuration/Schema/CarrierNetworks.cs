using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity for carrier networks
    /// </summary>
    [Table("CarrierNetworks")]
    public class CarrierNetworks
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// All ids are held in one string column, not one row per network.
        /// </summary>
        public string CarrierNetworkIds { get; set; }
    }
}
