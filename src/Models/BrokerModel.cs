/*
 * Summarises a broker together with the broker's agencies and licenses. The constructor sets both
 * collections to empty lists, so a new instance can be enumerated before anything is assigned.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class BrokerModel
    {
        public BrokerModel()
        {
            BrokerAgencies = new List<AgencyModel>();
            BrokerLicenses = new List<BrokerLicenseModel>();
        }
        public int BrokerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int OrionBrokerId { get; set; }
        public bool IsADP { get; set; }
        public string SalesRep { get; set; }
        public string Phone { get; set; }
        public string BrokerTierCode { get; set; }
        public string BrokerTierDescription { get; set; }
        /// <summary>
        /// The setters can still replace either collection with null, which removes the guarantee
        /// the constructor gives.
        /// </summary>
        public IEnumerable<AgencyModel> BrokerAgencies { get; set; }
        public IEnumerable<BrokerLicenseModel> BrokerLicenses { get; set; }
    }
}
