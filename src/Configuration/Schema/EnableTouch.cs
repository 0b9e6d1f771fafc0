using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity of enabling touch 
    /// </summary>
    public class EnableTouch
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// State of touch enable
        /// </summary>
        public bool IsTouchEnabled { get; set; }

        /// <summary>
        /// unlogged user name for login
        /// </summary>
        [Unique, MaxLength(100)]
        public string Username { get; set; }

        /// <summary>
        /// ULogged user password for login
        /// </summary>
        public string Password { get; set; }
    }
}
