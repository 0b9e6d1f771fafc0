/*
 * Holds an agency's id, name and number, and its state as both an id and a code.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class AgencyModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string AgencyNumber { get; set; }

        public int StateId { get; set; }

        public string StateCode { get; set; }
    }
}
