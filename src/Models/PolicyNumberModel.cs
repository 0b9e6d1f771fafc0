/*
 * Wraps a single policy number string in its own object.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class PolicyNumberModel
    {
        public string PolicyNumber { get; set; }
    }
}
