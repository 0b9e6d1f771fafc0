/*
 * Carries a user's editable profile: name, email and phone, one address set and a separate mailing
 * address set, and an agency-change flag.
 */
using Xamarin.Essentials;

namespace GARVADEX.BrokerApp.Models
{
    public class UpdateBrokerModel
    {
        public int UserId { get; set; }
        public string EmailSource { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        /// <summary>
        /// These mailing fields are separate from Address1 through ZipCode and are not copied from
        /// them.
        /// </summary>
        public string MailingAddress1 { get; set; }
        public string MailingAddress2 { get; set; }
        public string MailingCity { get; set; }
        public string MailingState { get; set; }
        public string MailingZipCode { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public bool ChangeAgency { get; set; }
    }
}
