namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Defines the <see cref="EmailModel" />.
    /// </summary>
    public class EmailModel
    {
        /// <summary>
        /// Gets or sets the Subject.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the MailBody.
        /// </summary>
        public string MailBody { get; set; }

        /// <summary>
        /// Gets or sets the ToEmail.
        /// </summary>
        public string ToEmail { get; set; }

        /// <summary>
        /// Gets or sets the fromEmail.
        /// </summary>
        public string fromEmail { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether PendingItems.
        /// </summary>
        public bool PendingItems { get; set; }
    }
}
