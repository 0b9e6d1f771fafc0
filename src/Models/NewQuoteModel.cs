/*
 * Holds the fields of a new or changed quote as a plain data holder: group, location, agency and
 * broker identifiers, status and environment type IDs, and an effective date kept as a string.
 * Only MarketSegmentTypeId is computed; every other property is an auto-property.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class NewQuoteModel
    {
        public int QuoteId { get; set; }
        public string QuoteName { get; set; }
        public string GroupName { get; set; }
        public string zipCode { get; set; }
        public int agencyId { get; set; }
        public string agencyName { get; set; }
        public string agencyLicenseNumber { get; set; }
        public int BrokerId { get; set; }
        public string BrokerLicenseNumber { get; set; }
        public int BrokerRoleTypeId { get; set; }
        public int UpdatedByOrionBrokerId { get; set; }
        /// <summary>
        /// Getter-only expression body, so every instance reports 2 and no setter or deserializer
        /// can change it.
        /// </summary>
        public int MarketSegmentTypeId => 2;
        public string sicCode { get; set; }
        public string EffectiveDate { get; set; }
        public bool IsQuoteChange { get; set; }
        public int censusGroupId { get; set; }
        public bool isEffectiveDateChanged { get; set; }
        public int QuoteEnvironmentTypeId { get; set; }
        public string CountyCode { get; set; }
        public string USState { get; set; }
        public int QuoteStatusId { get; set; }
        public int GroupId { get; set; }
        public int groupStatusTypeId { get; set; }
        public int medicareTypeId { get; set; }
        public int classificationTypeId { get; set; }
    }
}
