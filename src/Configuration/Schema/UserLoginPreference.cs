using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entitu of User login preference
    /// </summary>
    public class UserLoginPreference
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Username that login from app
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Refers to a LoginPreference row; SQLite-net does not enforce it as a foreign key.
        /// </summary>
        public int LoginPreferenceId { get; set; }
    }
}
