/*
 * Names one carrier by two identifiers and a name, and lists the networks that belong to it.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models.Request
{
    public class NetworkDetail
    {
        public int NetworkId { get; set; }
        public string NetworkName { get; set; }
    }

    public class CarrierNetworkRequest
    {
        public CarrierNetworkRequest()
        {
            // The list starts empty, so callers can add networks without a null check.
            NetworkDetails = new List<NetworkDetail>();
        }
        public string OrionCarrierId { get; set; }
        public int CarrierId { get; set; }
        public string CarrierName { get; set; }
        public List<NetworkDetail> NetworkDetails { get; set; }
    }
}
