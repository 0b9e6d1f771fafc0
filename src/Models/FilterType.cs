namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// One selected filter chip.
    /// </summary>
    public class FilterType
    {
        public string Filter { get; set; }
    }
}
