using System.Collections.Generic;
using System.Linq;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;

namespace GARVADEX.BrokerApp.Helper
{
    public static class ProviderHelper
    {
        /// <summary>
        /// The postal codes of the local table that start with the typed digits.
        /// </summary>
        public static IList<PostalCodes> GetPostalCodesByZipCodes(string zipCode)
        {
            return ConfigurationDatabase.Instance.GetPostalCodes().Where(p => p.ZipCode != null && p.ZipCode.StartsWith(zipCode)).ToList();
        }
    }
}
