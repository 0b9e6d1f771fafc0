namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Model for group
    /// </summary>
    public class GroupModel
    {
        /// <summary>
        /// Gets or sets Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Sic Code
        /// </summary>
        public int SICCode { get; set; }

        /// <summary>
        /// Gets or sets ClassificationTypeId
        /// </summary>
        public int ClassificationTypeId { get; set; }

        /// <summary>
        /// Gets or sets GroupStatusTypeId
        /// </summary>
        public int GroupStatusTypeId { get; set; }

        /// <summary>
        /// Gets or sets MedicareTypeId
        /// </summary>
        public int MedicareTypeId { get; set; }

        /// <summary>
        /// Gets or sets CensusEnvironmentTypeId
        /// </summary>
        public int CensusEnvironmentTypeId { get; set; }

        /// <summary>
        /// Gets or sets AgencyId
        /// </summary>
        public int AgencyId { get; set; }

        /// <summary>
        /// Gets or sets BrokerId
        /// </summary>
        public int BrokerId { get; set; }

        /// <summary>
        /// Gets or sets CountyCode
        /// </summary>
        public string CountyCode { get; set; }

        /// <summary>
        /// Gets or sets USState
        /// </summary>
        public string USState { get; set; }

        /// <summary>
        /// Gets or sets ZipCode
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Gets or sets EffectiveDate
        /// </summary>
        public string EffectiveDate { get; set; }
    }
}
