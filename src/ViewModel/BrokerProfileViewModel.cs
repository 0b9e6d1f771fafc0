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
        string firstName, lastName, email, phoneNumber, agencyName, agencyNumber;
        string address1, address2, city, state, zipCode, mailingAddress1, mailingAddress2, mailingCity, mailingState, mailingZipCode;
        bool firstNameErrorVisible, lastNameErrorVisible, emailErrorVisible, phoneNumberErrorVisible, addressErrorVisible;
        bool physicalAddress1ErrorVisible, pCityErrorVisible, pZipcodeErrorVisible, pStateErrorVisible;
        bool mailingAddress1ErrorVisible, mailingCityErrorVisible, mailingZipcodeErrorVisible, mailingStateErrorVisible;
        bool showFilterList;
        List<string> states = new List<string>();
        List<Agency> agencyList = new List<Agency>();

        public string FirstName { get => firstName; set => SetProperty(ref firstName, value); }
        public string LastName { get => lastName; set => SetProperty(ref lastName, value); }
        public string Email { get => email; set => SetProperty(ref email, value); }
        public string PhoneNumber { get => phoneNumber; set => SetProperty(ref phoneNumber, value); }
        public string AgencyName { get => agencyName; set => SetProperty(ref agencyName, value); }
        public string AgencyNumber { get => agencyNumber; set => SetProperty(ref agencyNumber, value); }
        public string Address1 { get => address1; set => SetProperty(ref address1, value); }
        public string Address2 { get => address2; set => SetProperty(ref address2, value); }
        public string City { get => city; set => SetProperty(ref city, value); }
        public string State { get => state; set => SetProperty(ref state, value); }
        public string ZipCode { get => zipCode; set => SetProperty(ref zipCode, value); }
        public string MailingAddress1 { get => mailingAddress1; set => SetProperty(ref mailingAddress1, value); }
        public string MailingAddress2 { get => mailingAddress2; set => SetProperty(ref mailingAddress2, value); }
        public string MailingCity { get => mailingCity; set => SetProperty(ref mailingCity, value); }
        public string MailingState { get => mailingState; set => SetProperty(ref mailingState, value); }
        public string MailingZipCode { get => mailingZipCode; set => SetProperty(ref mailingZipCode, value); }

        public bool FirstNameErrorVisible { get => firstNameErrorVisible; set => SetProperty(ref firstNameErrorVisible, value); }
        public bool LastNameErrorVisible { get => lastNameErrorVisible; set => SetProperty(ref lastNameErrorVisible, value); }
        public bool EmailErrorVisible { get => emailErrorVisible; set => SetProperty(ref emailErrorVisible, value); }
        public bool PhoneNumberErrorVisible { get => phoneNumberErrorVisible; set => SetProperty(ref phoneNumberErrorVisible, value); }
        public bool PhysicalAddress1ErrorVisible { get => physicalAddress1ErrorVisible; set => SetProperty(ref physicalAddress1ErrorVisible, value); }
        public bool PCityErrorVisible { get => pCityErrorVisible; set => SetProperty(ref pCityErrorVisible, value); }
        public bool PZipcodeErrorVisible { get => pZipcodeErrorVisible; set => SetProperty(ref pZipcodeErrorVisible, value); }
        public bool PStateErrorVisible { get => pStateErrorVisible; set => SetProperty(ref pStateErrorVisible, value); }
        public bool MailingAddress1ErrorVisible { get => mailingAddress1ErrorVisible; set => SetProperty(ref mailingAddress1ErrorVisible, value); }
        public bool MailingCityErrorVisible { get => mailingCityErrorVisible; set => SetProperty(ref mailingCityErrorVisible, value); }
        public bool MailingStateErrorVisible { get => mailingStateErrorVisible; set => SetProperty(ref mailingStateErrorVisible, value); }

        /// <summary>
        /// The physical zip code is not one of the physical state.
        /// </summary>
        public bool AddressErrorVisible { get => addressErrorVisible; set => SetProperty(ref addressErrorVisible, value); }

        /// <summary>
        /// The mailing zip code is empty or not one of the mailing state.
        /// </summary>
        public bool MailingZipcodeErrorVisible { get => mailingZipcodeErrorVisible; set => SetProperty(ref mailingZipcodeErrorVisible, value); }

        /// <summary>
        /// The agencies to choose from show.
        /// </summary>
        public bool ShowFilterList { get => showFilterList; set => SetProperty(ref showFilterList, value); }

        /// <summary>
        /// Another agency was chosen, so the profile changes agency.
        /// </summary>
        public bool IsAgencySelected { get; set; }

        /// <summary>
        /// The codes of the states.
        /// </summary>
        public List<string> States { get => states; set => SetProperty(ref states, value); }

        public List<Agency> AgencyList { get => agencyList; set => SetProperty(ref agencyList, value); }

        public ICommand ChangeAgencyCommand
        {
            get { return new Command(() => ShowFilterList = !ShowFilterList); }
        }

        public ICommand SaveCommand
        {
            get { return new Command(() => MessagingCenter.Send(new CommandMessage("", "Save"), "SaveBrokerDetail")); }
        }

        public async Task GetStates()
        {
            States = (await new CensusApiClient(ConfigurationManager.CensusApiBasePath).GetStates()).Select(s => s.StateCode).ToList();
        }

        /// <summary>
        /// The signed-in user's broker, with its agencies and addresses.
        /// </summary>
        public async Task GetBrokerDetail()
        {
            var saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            var account = await saleClient.GetBrokerAccountDetails(SessionManager.Instance.UserId.ToString());
            var detail = await saleClient.GetBrokerDetail(account.AgencyNumber, account.BrokerNumber, account.LicenseNumber);
            (FirstName, LastName, Email, PhoneNumber) = (detail.FirstName, detail.LastName, detail.Email, detail.Phone);
            (Address1, Address2, City, State, ZipCode) = (detail.Address1, detail.Address2, detail.City, detail.State, detail.ZipCode);
            (MailingAddress1, MailingAddress2, MailingCity, MailingState, MailingZipCode) = (detail.MailingAddress1, detail.MailingAddress2, detail.MailingCity, detail.MailingState, detail.MailingZipCode);
            (AgencyName, AgencyNumber) = (detail.Agency?.Name, detail.AgencyNumber);
            AgencyList = detail.AgencyList ?? new List<Agency>();
        }

        public async Task ValidatePostalCode()
        {
            AddressErrorVisible = !string.IsNullOrEmpty(ZipCode) && !await new CensusApiClient(ConfigurationManager.CensusApiBasePath).ValidatePostalCode(ZipCode, State);
        }

        public async Task ValidateMailingPostalCode()
        {
            MailingZipcodeErrorVisible = !string.IsNullOrEmpty(MailingZipCode) && !await new CensusApiClient(ConfigurationManager.CensusApiBasePath).ValidatePostalCode(MailingZipCode, MailingState);
        }

        /// <summary>
        /// Each empty required field, and a zip code of another state, shows its error; a
        /// complete profile is saved. True when it was saved.
        /// </summary>
        public async Task<bool> SaveBrokerDetail()
        {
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
            await ValidatePostalCode();
            await ValidateMailingPostalCode();
            MailingZipcodeErrorVisible = MailingZipcodeErrorVisible || string.IsNullOrWhiteSpace(MailingZipCode);
            if (FirstNameErrorVisible || LastNameErrorVisible || EmailErrorVisible || PhoneNumberErrorVisible || PhysicalAddress1ErrorVisible || PCityErrorVisible
                || PStateErrorVisible || PZipcodeErrorVisible || AddressErrorVisible || MailingAddress1ErrorVisible || MailingCityErrorVisible || MailingStateErrorVisible || MailingZipcodeErrorVisible)
            {
                return false;
            }
            IsBusy = true;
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
