using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    /// <summary>
    /// Entity of Buiseness Sub type data
    /// </summary>
    [Table("SubTypeRequest")]
    public class SubTypeRequest
    {
        /// <summary>
        /// auto incremnet id
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool DisplayCommentBox { get; set; }

        /// <summary>
        /// Contains attachement or not
        /// </summary>
        public bool AttachmentRequired { get; set; }

        /// <summary>
        /// Sub type of SR
        /// </summary>
        public string SubTypeName { get; set; }

        public string RequestType { get; set; }

        /// <summary>
        /// The name is kept as is, so it can map straight to the field of the same name.
        /// </summary>
        public string AM_Subtype__c { get; set; }

        /// <summary>
        /// Marks whether a separator is shown for this entry.
        /// </summary>
        public bool ShowSaperator { get; set; }

        public string EnrollmentForm { get; set; }

        /// <summary>
        ///SubType Request Selection
        /// </summary>
        public string SubtypeSelection { get; set; }
    }
}
