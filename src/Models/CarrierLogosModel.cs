/*
 * Pairs a carrier id with a name and a logo path.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class CarrierLogosModel
    {
        public int CarrierId { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
    }

}
