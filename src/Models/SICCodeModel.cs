/*
 * Pairs an SIC code with its description and an Id.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class SICCodeModel
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
