using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity for inforce
    /// </summary>
    [Table("InforcePolicies")]
    public class InforcePolicies
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Cached payload stored as a single string.
        /// </summary>
        public string Data { get; set; }
    }
}
