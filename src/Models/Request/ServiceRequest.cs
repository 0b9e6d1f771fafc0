/*
 * Describes one service ticket: status, number, service, title, group and account manager.
 */
namespace GARVADEX.BrokerApp.Models.Request
{
    public class ServiceRequest
    {
        public string Status { get; set; }
        public string TicketNumber { get; set; }
        public string ServiceName { get; set; }
        public string TicketTitle { get; set; }
        public string GroupName { get; set; }
        public string AccountManager { get; set; }
    }
}
