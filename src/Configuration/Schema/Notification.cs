using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity for notification settings
    /// </summary>
    [Table("Notification")]
    public class Notification
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// All Notification flag.
        /// </summary>
        public bool AllNotification { get; set; }

        /// <summary>
        /// Underwriiting Notification flag.
        /// </summary>
        public bool UnderwritingNotifications { get; set; }

        /// <summary>
        /// Approved Case Notification flag.
        /// </summary>
        public bool ApprovedCases { get; set; }

        /// <summary>
        /// In Jeopardy Notification flag.
        /// </summary>
        public bool InJeopardy { get; set; }

        /// <summary>
        /// Pedging items needed notification flag
        /// </summary>
        public bool PendingItemsNeeded { get; set; }

        /// <summary>
        /// Flag to track other notification.
        /// </summary>
        public bool OtherNotifications { get; set; }

        /// <summary>
        /// Like the flags above, each stored as its own boolean column; AllNotification does not
        /// set them.
        /// </summary>
        public bool ComplianceNotification { get; set; }

        public bool AccountNotification { get; set; }
    }
}
