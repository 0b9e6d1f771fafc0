/*
 * Holds one broker license record, with both BrokerId and OrionBrokerId and a numeric state id.
 */
using System;

namespace GARVADEX.BrokerApp.Models
{
    public class BrokerLicenseModel
    {
        public int LicenseId { get; set; }
        public int OrionBrokerId { get; set; }
        public int BrokerId { get; set; }
        public string BrokerName { get; set; }
        public string LicenseNumber { get; set; }
        public int StateId { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime EffectiveDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string QuotitId { get; set; }
    }
}
