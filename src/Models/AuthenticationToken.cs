using System;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// The tokens of the signed-in session.
    /// </summary>
    public class AuthenticationToken
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public string TokenType { get; set; }

        public int ExpiresIn { get; set; }

        public DateTime ExpirationDate { get; set; }
    }
}
