namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Metal Tier Order
    /// </summary>
    public class MetalTierType
    {
        /// <summary>
        /// Gets or sets the Order.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the Metal.
        /// </summary>
        public string Metal { get; set; }
    }
}
