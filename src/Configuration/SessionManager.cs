/*
 * Keeps the signed-in user's profile, broker identifiers and authentication token in one
 * process-wide object reached through Instance. Callers read and write the properties directly,
 * and TokenExists is derived from the stored token.
 */
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.Configuration
{
    public class SessionManager
    {
        /// <summary>
        /// Created on the first read of Instance and never reassigned, so every caller shares one
        /// object.
        /// </summary>
        private static SessionManager _instance;
        private AuthenticationToken _authenticationToken;

        public static SessionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// A token object whose AccessToken is null, empty or whitespace counts as no token.
        /// </summary>
        public bool TokenExists
        {
            get
            {
                return AuthenticationToken != null &&
                !string.IsNullOrWhiteSpace(AuthenticationToken.AccessToken);
            }
        }

        public int UserId { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public bool DisableBiometricAuth { get; set; }
        public bool IsEligibleBroker { get; set; }
        public AuthenticationToken AuthenticationToken
        {
            get
            {
                return _authenticationToken;
            }
            set { _authenticationToken = value; }
        }

        public int BrokerId { get; set; }
        public int UserRoleID { get; set; }
        public int LicenseStateID { get; set; }
        public int OrionBrokerId { get; set; }
        public string OrionBrokerIds { get; set; }
        public string BrokerIds { get; set; }
        /// <summary>
        /// Only code in the same assembly can set this; other callers can only read it.
        /// </summary>
        public int OrionAgencyId { get; internal set; }
        public string BrokerLicenseNumber { get; set; }

        private SessionManager() { }

        /// <summary>
        /// Clears only DisableBiometricAuth; the token, user and broker values stay as they were.
        /// </summary>
        public void Reset()
        {
            DisableBiometricAuth = false;
        }
    }
}
