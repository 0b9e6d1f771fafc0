/*
 * Holds the fields of a request to add a provider as plain settable properties, with no logic of
 * its own.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class AddProviderRequestModel
    {
        public int MasterCensusGroupId { get; set; }

        public string ProviderListUUID { get; set; }

        public int ProviderLocationId { get; set; }

        public string NetworkIds { get; set; }

        public bool IsBlueShieldProviderIncluded { get; set; }
    }
}
