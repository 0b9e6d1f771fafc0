using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Inforce Model
    /// </summary>
    public class InforceModel
    {
        /// <summary>
        /// List of Inforce
        /// </summary>
        public List<QuoteModel> AllCases { get; set; }

        /// <summary>
        /// List of upcoming renewals
        /// </summary>
        public List<QuoteModel> UpcomingRenewals { get; set; }

        /// <summary>
        /// Toal count
        /// </summary>
        public int Total { get; set; }
    }
}
