/*
 * Carries a broker's full profile as one flat set of settable values: identity, licensing, contact
 * details, sales assignments, activity dates, physical and mailing addresses, and the agencies
 * linked to the broker. Apart from Id and AgencyId, every scalar value is a string, so no format
 * is checked when a value is assigned, and any parsing is left to the code that reads it. The
 * agency data appears twice, as one AgencyModel and as a list of Agency name-and-number pairs, and
 * the class does not keep the two in step.
 */
using System;
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class BrokerDetailModel
    {
        public int Id { get; set; }
        public int AgencyId { get; set; }
        public string Action { get; set; }
        public string OriginationCode { get; set; }
        public string OwnerId { get; set; }
        public string AccountManager { get; set; }
        public string BrokerMiddleName { get; set; }
        public string NationalProducerNumber { get; set; }
        /// <summary>
        /// YearOfBirth and Birthday are stored separately, and nothing here derives one from the
        /// other or keeps them consistent.
        /// </summary>
        public string YearOfBirth { get; set; }
        public string EAndOExpirationDate { get; set; }
        public string AgentType { get; set; }
        public string VendorId { get; set; }
        public string TurnedOnForQuoting { get; set; }
        public string AgencyNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Salutation { get; set; }
        public string BrokerNumber { get; set; }
        public string Birthday { get; set; }
        public string SSN { get; set; }
        public string LicenseNumber { get; set; }
        public string TaxId { get; set; }
        public string LicenseState { get; set; }
        public string LicenseType { get; set; }
        public string LicenseExpiration { get; set; }
        public string Deceased { get; set; }
        public string Phone { get; set; }
        public string PhoneExtension { get; set; }
        public string HomePhone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string SecondaryEmail { get; set; }
        public string Fax { get; set; }
        public string ADPBroker { get; set; }
        public string Notes { get; set; }
        public string Active { get; set; }
        public string InsideSalesRep { get; set; }
        public string FieldSalesRep { get; set; }
        public string IfpRep { get; set; }
        public string EmailSuppresssion { get; set; }
        public string Legacy { get; set; }
        public string TierStatus { get; set; }
        public string FarmersAgent { get; set; }
        public string IncludeInMarketing { get; set; }
        public string WbBaaDate { get; set; }
        public string WbIfpBaaDate { get; set; }
        public string CcBaaDate { get; set; }
        public string LastContactDate { get; set; }
        public string FirstQuoteDate { get; set; }
        public string LastSummaryQuoteDate { get; set; }
        public string LastCustomQuote { get; set; }
        public string LastEmployeeChoiceQuote { get; set; }

        /// <summary>
        /// The physical and mailing addresses, as the profile saves them.
        /// </summary>
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        /// <summary>
        /// The mailing fields are independent of the physical address fields above, and nothing
        /// copies one set into the other when it is empty.
        /// </summary>
        public string MailingAddress1 { get; set; }
        public string MailingAddress2 { get; set; }
        public string MailingCity { get; set; }
        public string MailingState { get; set; }
        public string MailingZipCode { get; set; }

        public AgencyModel Agency { get; set; }
        /// <summary>
        /// AgencyList has no initializer, so it is null on a new instance until a caller assigns
        /// it.
        /// </summary>
        public List<Agency> AgencyList {get; set;}
    }

    /// <summary>
    /// A name-and-number pair for one entry of AgencyList, with both parts held as strings.
    /// </summary>
    public class Agency
    {
        public string AgencyName { get; set; }
        public string AgencyNumber { get; set; } 
    }
}
