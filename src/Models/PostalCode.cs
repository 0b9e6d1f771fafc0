/*
 * Groups small location and provider lookup types: postal code records with state and county, a
 * state list, city and ZIP pairs, and provider name records. Only ProviderNameModel computes
 * anything, and that is its display name.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class PostalCode
    {
        public int Id { get; set; }
        public string ZipCode { get; set; }
        public string StateCode { get; set; }
        public string StateName { get; set; }
        public string CountyCode { get; set; }
        public string County { get; set; }
    }
    /// <summary>
    /// Has the same six fields as PostalCode in a different order; the two types share no base, and
    /// no conversion between them is defined.
    /// </summary>
    public class PostalCodeModel
    {
        public int Id { get; set; }
        public string ZipCode { get; set; }
        public string County { get; set; }
        public string CountyCode { get; set; }
        public string StateName { get; set; }
        public string StateCode { get; set; }
    }
    /// <summary>
    /// Subclasses List&lt;State&gt; without adding members, which gives the collection a named
    /// type.
    /// </summary>
    public class StateList:List<State>
    {
               
    }

    public class State
    {
        public string StateCode { get; set; }
        public string StateName { get; set; }
    }
    public class ProviderGeolocationModel
    {
        public string City { get; set; }
        public string Zip { get; set; }
    }
    public class ProviderName
    {
        public List<int> ProviderIds { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string FacilityName { get; set; }
        public List<string> Degrees { get; set; }
    }
    public class CityZipCodeModel
    {
        public string City { get; set; }
        public string Zipcode { get; set; }
        /// <summary>
        /// A settable string rather than a computed value, so it stays null unless the code that
        /// fills this object supplies it.
        /// </summary>
        public string DisplayCityZipcode { get; set; }
    }
    public class ProviderNameModel
    {
        public List<int> ProviderIds { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string FacilityName { get; set; }
        public List<string> Degrees { get; set; }
        public string DisplayName
        {
            get
            {
                // Concatenating the two names tests both at once. FirstName "Ann" with LastName
                // null gives "Ann ", and only when both are null or empty does FacilityName come
                // back, even if it is null.
                if (!string.IsNullOrEmpty(FirstName + LastName))
                    return FirstName + " " + LastName;
                else
                    return FacilityName;
            }
        }
    }
}
