/*
 * Backs the broker profile page. GetBrokerDetail fills the name, contact, agency and both
 * addresses from the sale service, and GetStates fills the state codes. Each input has a matching
 * bool error flag. SaveBrokerDetail sets all of these flags from the current values and from the
 * census postal code checks before it sends anything. SaveCommand only sends a message keyed
 * SaveBrokerDetail; the save itself happens in SaveBrokerDetail, which also passes
 * IsAgencySelected as the change-agency flag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The signed-in broker's profile: name, contact, agency, physical and mailing address.
    /// </summary>
    public class BrokerProfileViewModel : BaseViewModel
    {
        private string firstName;
        public string FirstName
        {
            get { return firstName; }
            set { SetProperty(ref firstName, value); }
        }

        private string lastName;
        public string LastName
        {
            get { return lastName; }
            set { SetProperty(ref lastName, value); }
        }

        private string email;
        public string Email
        {
            get { return email; }
            set { SetProperty(ref email, value); }
        }

        private string phoneNumber;
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set { SetProperty(ref phoneNumber, value); }
        }

        private string agencyName;
        public string AgencyName
        {
            get { return agencyName; }
            set { SetProperty(ref agencyName, value); }
        }

        private string agencyNumber;
        public string AgencyNumber
        {
            get { return agencyNumber; }
            set { SetProperty(ref agencyNumber, value); }
        }

        private string address1;
        public string Address1
        {
            get { return address1; }
            set { SetProperty(ref address1, value); }
        }

        private string address2;
        public string Address2
        {
            get { return address2; }
            set { SetProperty(ref address2, value); }
        }

        private string city;
        public string City
        {
            get { return city; }
            set { SetProperty(ref city, value); }
        }

        private string state;
        public string State
        {
            get { return state; }
            set { SetProperty(ref state, value); }
        }

        private string zipCode;
        public string ZipCode
        {
            get { return zipCode; }
            set { SetProperty(ref zipCode, value); }
        }

        private string mailingAddress1;
        public string MailingAddress1
        {
            get { return mailingAddress1; }
            set { SetProperty(ref mailingAddress1, value); }
        }

        private string mailingAddress2;
        public string MailingAddress2
        {
            get { return mailingAddress2; }
            set { SetProperty(ref mailingAddress2, value); }
        }

        private string mailingCity;
        public string MailingCity
        {
            get { return mailingCity; }
            set { SetProperty(ref mailingCity, value); }
        }

        private string mailingState;
        public string MailingState
        {
            get { return mailingState; }
            set { SetProperty(ref mailingState, value); }
        }

        private string mailingZipCode;
        public string MailingZipCode
        {
            get { return mailingZipCode; }
            set { SetProperty(ref mailingZipCode, value); }
        }

        /// <summary>
        /// Each of these flags is true while the error of its field should show. SaveBrokerDetail
        /// recomputes every one of them on each attempt.
        /// </summary>
        private bool firstNameErrorVisible;
        public bool FirstNameErrorVisible
        {
            get { return firstNameErrorVisible; }
            set { SetProperty(ref firstNameErrorVisible, value); }
        }

        private bool lastNameErrorVisible;
        public bool LastNameErrorVisible
        {
            get { return lastNameErrorVisible; }
            set { SetProperty(ref lastNameErrorVisible, value); }
        }

        private bool emailErrorVisible;
        public bool EmailErrorVisible
        {
            get { return emailErrorVisible; }
            set { SetProperty(ref emailErrorVisible, value); }
        }

        private bool phoneNumberErrorVisible;
        public bool PhoneNumberErrorVisible
        {
            get { return phoneNumberErrorVisible; }
            set { SetProperty(ref phoneNumberErrorVisible, value); }
        }

        private bool physicalAddress1ErrorVisible;
        public bool PhysicalAddress1ErrorVisible
        {
            get { return physicalAddress1ErrorVisible; }
            set { SetProperty(ref physicalAddress1ErrorVisible, value); }
        }

        private bool pCityErrorVisible;
        public bool PCityErrorVisible
        {
            get { return pCityErrorVisible; }
            set { SetProperty(ref pCityErrorVisible, value); }
        }

        private bool pZipcodeErrorVisible;
        public bool PZipcodeErrorVisible
        {
            get { return pZipcodeErrorVisible; }
            set { SetProperty(ref pZipcodeErrorVisible, value); }
        }

        private bool pStateErrorVisible;
        public bool PStateErrorVisible
        {
            get { return pStateErrorVisible; }
            set { SetProperty(ref pStateErrorVisible, value); }
        }

        private bool mailingAddress1ErrorVisible;
        public bool MailingAddress1ErrorVisible
        {
            get { return mailingAddress1ErrorVisible; }
            set { SetProperty(ref mailingAddress1ErrorVisible, value); }
        }

        private bool mailingCityErrorVisible;
        public bool MailingCityErrorVisible
        {
            get { return mailingCityErrorVisible; }
            set { SetProperty(ref mailingCityErrorVisible, value); }
        }

        private bool mailingStateErrorVisible;
        public bool MailingStateErrorVisible
        {
            get { return mailingStateErrorVisible; }
            set { SetProperty(ref mailingStateErrorVisible, value); }
        }

        private bool addressErrorVisible;
        /// <summary>
        /// The physical zip code is not one of the physical state.
        /// </summary>
        public bool AddressErrorVisible
        {
            get { return addressErrorVisible; }
            set { SetProperty(ref addressErrorVisible, value); }
        }

        private bool mailingZipcodeErrorVisible;
        /// <summary>
        /// The mailing zip code is empty or not one of the mailing state.
        /// </summary>
        public bool MailingZipcodeErrorVisible
        {
            get { return mailingZipcodeErrorVisible; }
            set { SetProperty(ref mailingZipcodeErrorVisible, value); }
        }

        private bool showFilterList;
        /// <summary>
        /// The agencies to choose from show.
        /// </summary>
        public bool ShowFilterList
        {
            get { return showFilterList; }
            set { SetProperty(ref showFilterList, value); }
        }

        /// <summary>
        /// Another agency was chosen, so the profile changes agency.
        /// </summary>
        public bool IsAgencySelected { get; set; }

        /// <summary>
        /// Starts as an empty list rather than null, so a binding read before GetStates finishes
        /// still gets a list.
        /// </summary>
        private List<string> states = new List<string>();
        /// <summary>
        /// The codes of the states.
        /// </summary>
        public List<string> States
        {
            get { return states; }
            set { SetProperty(ref states, value); }
        }

        /// <summary>
        /// GetBrokerDetail replaces a null list from the service with an empty one, so this stays
        /// non-null after a load.
        /// </summary>
        private List<Agency> agencyList = new List<Agency>();
        public List<Agency> AgencyList
        {
            get { return agencyList; }
            set { SetProperty(ref agencyList, value); }
        }

        public ICommand ChangeAgencyCommand
        {
            // Each read builds a new command. Running it flips ShowFilterList, so the agency list
            // opens and closes on alternate taps.
            get { return new Command(() => ShowFilterList = !ShowFilterList); }
        }

        public ICommand SaveCommand
        {
            // The message carries an empty text and the word Save under the key SaveBrokerDetail.
            // Nothing here saves.
            get { return new Command(() => MessagingCenter.Send(new CommandMessage("", "Save"), "SaveBrokerDetail")); }
        }

        public async Task GetStates()
        {
            // Keeps only the state codes, in the order the service gives them. The client returns
            // an empty list on failure, so States then becomes empty.
            States = (await new CensusApiClient(ConfigurationManager.CensusApiBasePath).GetStates()).Select(s => s.StateCode).ToList();
        }

        /// <summary>
        /// The signed-in user's broker, with its agencies and addresses.
        /// </summary>
        public async Task GetBrokerDetail()
        {
            var saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            // The two calls must run in this order. The account of the session's user supplies the
            // agency, broker and license numbers that select the detail record.
            var account = await saleClient.GetBrokerAccountDetails(SessionManager.Instance.UserId.ToString());
            var detail = await saleClient.GetBrokerDetail(account.AgencyNumber, account.BrokerNumber, account.LicenseNumber);
            FirstName = detail.FirstName;
            LastName = detail.LastName;
            Email = detail.Email;
            PhoneNumber = detail.Phone;
            Address1 = detail.Address1;
            Address2 = detail.Address2;
            City = detail.City;
            State = detail.State;
            ZipCode = detail.ZipCode;
            MailingAddress1 = detail.MailingAddress1;
            MailingAddress2 = detail.MailingAddress2;
            MailingCity = detail.MailingCity;
            MailingState = detail.MailingState;
            MailingZipCode = detail.MailingZipCode;
            // Agency is optional on the detail, so a missing one leaves the name null. The agency
            // number is read from the detail itself.
            AgencyName = detail.Agency?.Name;
            AgencyNumber = detail.AgencyNumber;
            AgencyList = detail.AgencyList ?? new List<Agency>();
        }

        public async Task ValidatePostalCode()
        {
            // An empty zip code never shows this error, because the service is only asked when a
            // code exists. Otherwise the error shows when the service answers no or fails. For
            // example, ZipCode 12345 with a State for which the service answers false sets the
            // flag to true.
            AddressErrorVisible = !string.IsNullOrEmpty(ZipCode) && !await new CensusApiClient(ConfigurationManager.CensusApiBasePath).ValidatePostalCode(ZipCode, State);
        }

        public async Task ValidateMailingPostalCode()
        {
            // Follows the same rule for the mailing pair. An empty mailing zip gives false here
            // and is caught later in SaveBrokerDetail.
            MailingZipcodeErrorVisible = !string.IsNullOrEmpty(MailingZipCode) && !await new CensusApiClient(ConfigurationManager.CensusApiBasePath).ValidatePostalCode(MailingZipCode, MailingState);
        }

        /// <summary>
        /// Each empty required field, and a zip code of another state, shows its error; a
        /// complete profile is saved. True when it was saved.
        /// </summary>
        public async Task<bool> SaveBrokerDetail()
        {
            // All flags are recomputed on each attempt, so errors fixed since the last try
            // disappear. A value of only whitespace counts as empty.
            FirstNameErrorVisible = string.IsNullOrWhiteSpace(FirstName);
            LastNameErrorVisible = string.IsNullOrWhiteSpace(LastName);
            EmailErrorVisible = string.IsNullOrWhiteSpace(Email);
            PhoneNumberErrorVisible = string.IsNullOrWhiteSpace(PhoneNumber);
            PhysicalAddress1ErrorVisible = string.IsNullOrWhiteSpace(Address1);
            PCityErrorVisible = string.IsNullOrWhiteSpace(City);
            PStateErrorVisible = string.IsNullOrWhiteSpace(State);
            PZipcodeErrorVisible = string.IsNullOrWhiteSpace(ZipCode);
            MailingAddress1ErrorVisible = string.IsNullOrWhiteSpace(MailingAddress1);
            MailingCityErrorVisible = string.IsNullOrWhiteSpace(MailingCity);
            MailingStateErrorVisible = string.IsNullOrWhiteSpace(MailingState);
            // The postal checks run even when other fields have already failed, so every error the
            // page can show is set in one pass.
            await ValidatePostalCode();
            await ValidateMailingPostalCode();
            // ValidateMailingPostalCode clears the flag for an empty code, so emptiness is added
            // back here. The physical zip code covers that case with the separate
            // PZipcodeErrorVisible.
            MailingZipcodeErrorVisible = MailingZipcodeErrorVisible || string.IsNullOrWhiteSpace(MailingZipCode);
            // Any single flag stops the save before the busy state is set and before any call to
            // the sale service.
            if (FirstNameErrorVisible || LastNameErrorVisible || EmailErrorVisible || PhoneNumberErrorVisible || PhysicalAddress1ErrorVisible || PCityErrorVisible
                || PStateErrorVisible || PZipcodeErrorVisible || AddressErrorVisible || MailingAddress1ErrorVisible || MailingCityErrorVisible || MailingStateErrorVisible || MailingZipcodeErrorVisible)
            {
                return false;
            }
            // IsBusy covers only the save call. The validation calls above run without it.
            IsBusy = true;
            // The session's user id and user name are sent with the profile. The agency name and
            // number are not sent; only whether another agency was chosen goes with it.
            var saved = await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).SaveBrokerDetail(new UpdateBrokerModel
            {
                UserId = SessionManager.Instance.UserId,
                EmailSource = SessionManager.Instance.Username,
                FirstName = FirstName,
                LastName = LastName,
                Email = Email,
                PhoneNumber = PhoneNumber,
                Address1 = Address1,
                Address2 = Address2,
                City = City,
                State = State,
                ZipCode = ZipCode,
                MailingAddress1 = MailingAddress1,
                MailingAddress2 = MailingAddress2,
                MailingCity = MailingCity,
                MailingState = MailingState,
                MailingZipCode = MailingZipCode,
                ChangeAgency = IsAgencySelected
            });
            IsBusy = false;
            return saved;
        }
    }
}
