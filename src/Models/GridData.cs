using System;
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Model for grid view
    /// </summary>
    public class GridData
    {
        /// <summary>
        /// Id Property
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Agency Id Property
        /// </summary>
        public int? AgencyId { get; set; }
        /// <summary>
        /// Sic Code of the group
        /// </summary>
        public int? SICCode { get; set; }
        /// <summary>
        /// Effective Date
        /// </summary>
        public DateTime? EffectiveDate { get; set; }
        /// <summary>
        /// Name Property
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// IsActive Property
        /// </summary>
        public bool? IsActive { get; set; }

        /// <summary>
        /// Zip Code of the group
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// County Code of the group
        /// </summary>
        public string CountyCode { get; set; }

        /// <summary>
        /// Postal codes list
        /// </summary>
        public object PostalCodesList { get; set; }

        /// <summary>
        /// Group State
        /// </summary>
        public object GroupState { get; set; }

        /// <summary>
        /// Sic code
        /// </summary>
        public object SicCode { get; set; }

        /// <summary>
        /// State code
        /// </summary>
        public object StateCode { get; set; }

        /// <summary>
        /// Classification type id
        /// </summary>
        public int? ClassificationTypeId { get; set; }

        /// <summary>
        /// Medicare type id
        /// </summary>
        public int? MedicareTypeId { get; set; }

        /// <summary>
        /// Group status type id
        /// </summary>
        public int? GroupStatusTypeId { get; set; }

        /// <summary>
        /// Medical Renewal Date
        /// </summary>
        public DateTime? MedicalRenewalDate { get; set; }

        /// <summary>
        /// Brokder id
        /// </summary>
        public int? BrokerId { get; set; }

        /// <summary>
        /// Created By
        /// </summary>
        public int? CreatedBy { get; set; }

        /// <summary>
        /// Created Date
        /// </summary>
        public DateTime? CreatedDate { get; set; }

        /// <summary>
        /// Updated by
        /// </summary>
        public int? UpdatedBy { get; set; }

        /// <summary>
        /// Updated Date
        /// </summary>
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Master Census last updated date
        /// </summary>
        public DateTime? MasterCensusLastUpdatedDate { get; set; }

        /// <summary>
        /// Members count
        /// </summary>
        public int? MembersCount { get; set; }

        /// <summary>
        /// Census environment id
        /// </summary>
        public int? CensusEnvironmentTypeId { get; set; }

        /// <summary>
        /// Provider List
        /// </summary>
        public object ProviderListUUID { get; set; }

        /// <summary>
        /// Provider Networks
        /// </summary>
        public object ProviderNetworks { get; set; }

        /// <summary>
        /// Is blueshield provider included
        /// </summary>
        public bool IsBlueShieldProviderIncluded { get; set; }
    }
}
