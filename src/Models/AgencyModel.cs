namespace GARVADEX.BrokerApp.Models
{
    public class AgencyModel
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
