/*
 * Records one outgoing API call: its origin, API name, method, endpoint, body, headers and send
 * time, and the response body, status code and time.
 */
using System;
namespace GARVADEX.BrokerApp.Models.Request
{
    public class OutboundHitRequest
    {
        public int Id { get; set; }
        public string Origin { get; set; }
        public string ApiName { get; set; }
        public string MethodType { get; set; }
        public string RequestEndpoint { get; set; }
        public DateTime RequestDateTime { get; set; }
        public string RequestBody { get; set; }
        public string RequestHeader { get; set; }
        public string ResponseBody { get; set; }
        public string ResponseStatusCode { get; set; }
        /// <summary>
        /// Nullable, unlike RequestDateTime, so it can stay null until a response time is set.
        /// </summary>
        public DateTime? ResponseDateTime { get; set; }
    }
}
