namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Dashboard Details Model
    /// </summary>
    public class DashboardDetailsModel
    {
        /// <summary>
        /// Underwriter Details
        /// </summary>
        public UnderwriterCountModel UnderwriterCases { get; set; }

        /// <summary>
        ///Inforce Details
        /// </summary>
        public InforceCountModel InforcePolicies { get; set; }

        /// <summary>
        /// In force Premium Amount
        /// </summary>
        public decimal InforcePremiumAsOf { get; set; }

        /// <summary>
        /// Case Counts
        /// </summary>
        public CasesCountModel Cases { get; set; }
    }

    /// <summary>
    /// Underwriter Count Model
    /// </summary>
    public class UnderwriterCountModel
    {
        /// <summary>
        /// Pending Item Cases Counts
        /// </summary>
        public QuotesCountModel PendingItemCases { get; set; }

        /// <summary>
        /// Underwriting Cases Counts
        /// </summary>
        public QuotesCountModel UnderwritingCases { get; set; }

        /// <summary>
        /// Approved Cases Counts
        /// </summary>
        public QuotesCountModel ApprovedCases { get; set; }

        /// <summary>
        /// Jeopardy Cases Count 
        /// </summary>
        public QuotesCountModel JeopardyCases { get; set; }

        /// <summary>
        /// Total
        /// </summary>
        public int Total { get; set; }
    }

    /// <summary>
    /// In force cases counts model
    /// </summary>
    public class InforceCountModel
    {
        /// <summary>
        /// ALL Cases Counts
        /// </summary>
        public QuotesCountModel AllCases { get; set; }

        /// <summary>
        /// Upcoming Renewals Count
        /// </summary>
        public QuotesCountModel UpcomingRenewals { get; set; }

        /// <summary>
        /// Total
        /// </summary>
        public int Total { get; set; }
    }

    /// <summary>
    /// Quote Counts Model
    /// </summary>
    public class QuotesCountModel
    {
        /// <summary>
        /// Ids
        /// </summary>
        public string QuoteIds { get; set; }

        /// <summary>
        /// Is New Case
        /// </summary>
        public bool IsNewCase { get; set; }

        /// <summary>
        /// total
        /// </summary>
        public int Total { get; set; }
    }

    /// <summary>
    /// Case Count Model
    /// </summary>
    public class CasesCountModel
    {
        /// <summary>
        /// Active Cases
        /// </summary>
        public TicketCountModel ActiveCases { get; set; }

        /// <summary>
        /// Closed Cases
        /// </summary>
        public TicketCountModel ClosedCases { get; set; }

        /// <summary>
        /// Incomplete Cases
        /// </summary>
        public TicketCountModel IncompleteCases { get; set; }

        /// <summary>
        /// Total
        /// </summary>
        public int Total { get; set; }
    }

    /// <summary>
    /// Ticket Count Model
    /// </summary>
    public class TicketCountModel
    {
        /// <summary>
        /// Ids
        /// </summary>
        public string CaseIds { get; set; } = string.Empty;

        /// <summary>
        /// Is New Case
        /// </summary>
        public bool IsNewCase { get; set; }

        /// <summary>
        /// Count
        /// </summary>
        public int Total { get; set; }
    }
}
