using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Mobile application model for master list
    /// </summary>
    public class MobileApplication
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Master-list entry holding only a name.
        /// </summary>
        public string ApplicationName { get; set; }
    }
}
