using SQLite;

namespace GARVADEX.BrokerApp.Configuration
{
    /// <summary>
    /// Interface to get connection to database
    /// </summary>
    public interface ISQLite
    {
        /// <summary>
        /// Function fot getting connecion
        /// </summary>
        /// <returns>connection</returns>
        SQLiteConnection GetConnection();
    }
}
