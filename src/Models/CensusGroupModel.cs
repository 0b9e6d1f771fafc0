using System;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Model for census group screen
    /// </summary>
    public class CensusGroupModel
    {
        /// <summary>
        /// Id of the group
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Name of the group
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Zip code
        /// </summary>
        public string ZipCode { get; set; }
        /// <summary>
        /// county code
        /// </summary>
        public string CountyCode { get; set; }
        /// <summary>
        /// SIC code of the group
        /// </summary>
        public int SICCode { get; set; }

        /// <summary>
        /// SIC Description
        /// </summary>
        /// <value>The sic description.</value>
        public string SICDescription { get; set; }

        /// <summary>
        /// Id of the Borker.Borker Id
        /// </summary>
        /// <value>The broker.</value>
        public int BrokerId { get; set; }

        /// <summary>
        /// Effective Date of the group
        /// </summary>
        public DateTime? EffectiveDate { get; set; }

        /// <summary>
        /// SIC Code detail
        /// </summary>
        public string SICCodeDetail { get; set; }

        /// <summary>
        /// Provider list Id
        /// </summary>
        public string ProviderListUUID { get; set; }

    }
}
