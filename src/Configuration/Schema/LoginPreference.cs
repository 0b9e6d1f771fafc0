using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity of Login preference master list 
    /// </summary>
    public class LoginPreference
    {
        /// <summary>
        /// The LoginPreferenceId of a fingerprint sign-in.
        /// </summary>
        public const int ThumbPrintPreference = 2;

        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Each flag says whether that login method is available.
        /// </summary>
        public bool Password { get; set; }

        public bool TouchId { get; set; }

        public bool FacialAuthenticate { get; set; }
    }
}
