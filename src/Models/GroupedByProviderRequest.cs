namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Defines the <see cref="GroupedByProviderRequest" />.
    /// </summary>
    public class GroupedByProviderRequest
    {

        /// <summary>
        ///  Default Cosntructor.
        /// </summary>
        public GroupedByProviderRequest()
        {
            // Defaults for a first search: page 1, 25 results per page, and the "ManualEntry"
            // screen. Paging is one-based here.
            PageNumber = 1;
            ResultsPerPage = 25;
            SearchScreen = "ManualEntry";
        }

        /// <summary>
        /// Gets or sets the Next.
        /// </summary>
        public string Next { get; set; }

        /// <summary>
        /// Gets or sets the Previous.
        /// </summary>
        public string Previous { get; set; }

        /// <summary>
        /// Gets or sets the SearchScreen.
        /// </summary>
        public string SearchScreen { get; set; }

        /// <summary>
        /// Gets or sets the PageNumber.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets the ResultsPerPage.
        /// </summary>
        public int ResultsPerPage { get; set; }

        /// <summary>
        /// Gets or sets the ZipCode.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Gets or sets the CarrierId.
        /// </summary>
        public string CarrierId { get; set; }

        /// <summary>
        /// Gets or sets the ProviderType.
        /// </summary>
        public string ProviderType { get; set; }

        /// <summary>
        /// Gets or sets the ProviderName.
        /// </summary>
        public string ProviderName { get; set; }

        /// <summary>
        /// Gets or sets the ProviderId.
        /// </summary>
        public int ProviderId { get; set; }

        /// <summary>
        /// Gets or sets the CityState.
        /// </summary>
        public string CityState { get; set; }
    }
}
