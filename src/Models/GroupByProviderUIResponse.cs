using System.Collections.Generic;
using System.Linq;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    ///  GroupByProviderResponseModel Class.
    /// </summary>
    public class GroupByProviderUIResponseModel
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GroupByProviderUIResponseModel()
        {
            // Starts with an empty provider list, so a response without providers can still be
            // enumerated.
            Providers = new List<Provider>();
        }

        /// <summary>
        /// Gets or sets the Total.
        /// </summary>
        public int TotalProviderCount { get; set; }

        /// <summary>
        /// Gets or sets the Page.
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Gets or sets the ResultsPerPage.
        /// </summary>
        public int ResultsPerPage { get; set; }

        /// <summary>
        /// Gets or sets the Previous.
        /// </summary>
        public string Previous { get; set; }

        /// <summary>
        /// Gets or sets the Next.
        /// </summary>
        public string Next { get; set; }

        /// <summary>
        /// Gets or sets the Providers.
        /// </summary>
        public List<Provider> Providers { get; set; }
    }

    /// <summary>
    /// Defines the <see cref="Location" />.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public Location()
        {
            // Both lists start empty, so CarrierNames and SpecialitiesLabel work on a new
            // Location. They will throw if a setter assigns null.
            CarrierGroupNames = new List<CarrierGroupName>();
            Specialities = new List<string>();
        }

        /// <summary>
        /// Gets or sets the ProviderLocationId.
        /// </summary>
        public int ProviderLocationId { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the Address2.
        /// </summary>
        public string Address2 { get; set; }

        /// <summary>
        /// Gets or sets the Address3.
        /// </summary>
        public string Address3 { get; set; }

        /// <summary>
        /// Gets or sets the City.
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the County.
        /// </summary>
        public string County { get; set; }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the Zip.
        /// </summary>
        public string Zip { get; set; }

        /// <summary>
        /// Gets or sets the Networkids.
        /// </summary>
        public string Networkids { get; set; }

        /// <summary>
        /// Gets or sets the Specialities.
        /// </summary>
        public List<string> Specialities { get; set; }

        /// <summary>
        /// Gets or sets the CarrierGroupNames.
        /// </summary>
        public List<CarrierGroupName> CarrierGroupNames { get; set; }

        /// <summary>
        /// Gets the carrier names, one per line.
        /// </summary>
        public string CarrierNames {
            // Sorted by name, so the output order does not depend on the order of the source list.
            get {
                var carrierNames = CarrierGroupNames.OrderBy(x => x.CarrierName).ToList();
                var csv = "";
                foreach(var item in carrierNames)
                {
                    csv += item.CarrierName;
                    // A newline is added after every entry but the last one. For example, "A","B"
                    // becomes "A\nB", and "A","B","B" becomes "A\nB\nB".
                    if (item != carrierNames[carrierNames.Count - 1])
                    {
                        csv += "\n";
                    }
                }
                      
                return csv;
            }
        }

        /// <summary>
        /// Gets the location label
        /// </summary>
        public string LocationLabel
        {
            get
            {
                // Null parts become empty text, so with no city, state or zip the label is just
                // the two separating spaces.
                return this.City + " " + this.State + " " + this.Zip;
            }
        }

        /// <summary>
        /// Gets the specialities seperated by comma
        /// </summary>
        public string SpecialitiesLabel
        {
            get
            {
                // An empty list gives "". A list of "A" and "B" gives "A, B".
                return string.Join(", ", this.Specialities);
            }
        }
    }

    /// <summary>
    /// Carrier Group Name
    /// </summary>
    public class CarrierGroupName
    {
        /// <summary>
        ///  Default Constructor.
        /// </summary>
        public CarrierGroupName()
        {
            // Starts empty, so callers can add group names without creating the list first.
            GroupNames = new List<string>();
        }
        /// <summary>
        /// Gets or sets the CarrierId.
        /// </summary>
        public int CarrierId { get; set; }

        /// <summary>
        /// Gets or sets the CarrierName.
        /// </summary>
        public string CarrierName { get; set; }

        /// <summary>
        /// Gets or sets the GroupNames.
        /// </summary>
        public List<string> GroupNames { get; set; }
    }
}
