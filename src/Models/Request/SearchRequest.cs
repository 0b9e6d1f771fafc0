/*
 * Carries the request type, broker identifier, search text and subtype of a search call.
 */
namespace GARVADEX.BrokerApp.Models.Request
{
    public class SearchRequest
    {
        public string RequestType { get; set; }
        public string OrionBrokerId { get; set; }
        public string Search { get; set; }
        public string AmSubType { get; set; }
    }
}
