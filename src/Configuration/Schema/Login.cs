using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity of User Login
    /// </summary>
    [Table("Login")]
    public class Login
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// User Id
        /// </summary>
        [Unique, MaxLength(100)]
        public int UserId { get; set; }

        /// <summary>
        /// Name of user
        /// </summary>
        public string Name { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Unique, so a second insert with the same username fails rather than adding a row.
        /// </summary>
        [Unique, MaxLength(100)]
        public string Username { get; set; }

        /// <summary>
        /// Tokens are stored in plain columns of this table.
        /// </summary>
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
