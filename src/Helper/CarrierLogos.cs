/*
 * Supplies the carrier logos from the local configuration database and goes to the plan service
 * only when the table holds none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.ServiceClients;

namespace GARVADEX.BrokerApp.Helper
{
    public static class CarrierLogos
    {
        /// <summary>
        /// The carrier logos of the local table, fetched and stored first when it is empty.
        /// </summary>
        public static async Task<List<CarrierLogo>> Load()
        {
            var logos = ConfigurationDatabase.Instance.GetCarrierLogos();
            // Only an empty table causes a fetch. The fetched rows are copied into CarrierLogo
            // records and inserted, so later calls read the table alone. If the service returns
            // nothing, the table stays empty and the next call fetches again.
            if (logos.Count == 0)
            {
                var fetched = await new PlanApiClient(ConfigurationManager.PlanApiBasePath).GetAllCarrierLogos();
                logos = fetched.Select(l => new CarrierLogo { CarrierId = l.CarrierId, Name = l.Name, Path = l.Path }).ToList();
                ConfigurationDatabase.Instance.InsertCarrierLogos(logos);
            }
            return logos;
        }
    }
}
