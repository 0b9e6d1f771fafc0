namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Create Quote Response Model
    /// </summary>
    public class CreateQuoteResponseModel
    {
        /// <summary>
        /// Quote Id
        /// </summary>
        public int QuoteId { get; set; }

        /// <summary>
        /// Group Id
        /// </summary>
        public int GroupId { get; set; }
    }
}
