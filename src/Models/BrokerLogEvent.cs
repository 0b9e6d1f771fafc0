namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Enum for Logs.
    /// </summary>
    public enum BrokerLogEvent
    {
        /// <summary>
        /// Numbered from 1; keep existing values so logged events keep their meaning.
        /// </summary>
        UnderwriterCases = 1,
        InforcePolicies = 2,
        QuickQuote = 3,
        ProviderSearch = 4
    }
}
