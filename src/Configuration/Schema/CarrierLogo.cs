using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity of carrier logo
    /// </summary>
    [Table("CarrierLogo")]
    public class CarrierLogo
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Id of the carrier whose logo this is; Id is only the local row key.
        /// </summary>
        public int CarrierId { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }
    }
}
