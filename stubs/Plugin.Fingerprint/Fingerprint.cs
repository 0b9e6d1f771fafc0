// Stand-in for the Plugin.Fingerprint library: no sensor here, so the host sets whether one is
// available, its kind and the result of the next authentication. Not available unless set.
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Fingerprint.Abstractions
{
    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public enum FingerprintAuthenticationResultStatus
    {
        Unknown,
        Succeeded,
        FallbackRequested,
        Failed,
        Canceled,
        TooManyAttempts,
        NotAvailable
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

        public FingerprintAuthenticationResultStatus Status { get; set; }
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string reason)
        {
            Reason = reason;
        }

        public string Reason { get; }

        public string CancelTitle { get; set; }

        public string FallbackTitle { get; set; }
    }

    public class Fingerprint
    {
        public bool Available { get; set; }

        public AuthenticationType Type { get; set; } = AuthenticationType.Fingerprint;

        public FingerprintAuthenticationResultStatus NextResult { get; set; } = FingerprintAuthenticationResultStatus.Succeeded;

        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(Available);

        public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(Available ? Type : AuthenticationType.None);

        /// <summary>
        /// The configuration and cancellation token are ignored and the result comes back at once
        /// with no prompt, where the library shows the system dialog and can be cancelled.
        /// </summary>
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration, CancellationToken cancellationToken = default)
        {
            var status = Available ? NextResult : FingerprintAuthenticationResultStatus.NotAvailable;
            return Task.FromResult(new FingerprintAuthenticationResult { Status = status });
        }
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static Abstractions.Fingerprint Current { get; } = new Abstractions.Fingerprint();
    }
}
