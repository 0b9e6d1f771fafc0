using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.ServiceClients;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The first step of a quick quote: group name, SIC code, zip, agency and effective date.
    /// </summary>
    public class QuoteViewModel : BaseViewModel
    {
        readonly QuoteService quoteService = new QuoteService();

        /// <summary>
        /// A US zip code: five digits, with an optional four-digit extension.
        /// </summary>
        public string usZipRegEx = @"^\d{5}(?:[-\s]\d{4})?$";

        public string groupNameText;

        public string zipCodeText;

        /// <summary>
        /// The postal code of the zip, with its county; null until it is resolved.
        /// </summary>
        public PostalCodeModel postalCodeModel;

        public NewQuoteModel NewQuoteModel { get; set; }

        /// <summary>
        /// The selected agency; the user's first agency until another is chosen.
        /// </summary>
        public AgencyModel AgencyModel { get; set; }

        public string SelectedAgencyStateCode { get; set; }

        public string EffectiveDate { get; set; }

        public List<SICCodeModel> SicCodeModel { get; set; }

        /// <summary>
        /// The chosen SIC code, set when a suggestion is picked.
        /// </summary>
        public SICCodeModel SelectedSicCode { get; set; }

        public ObservableCollection<string> SicCodeSuggestions { get; } = new ObservableCollection<string>();

        /// <summary>
        /// True while the SIC codes for the typed text are being looked up.
        /// </summary>
        public bool WaitforsiccodeCalltocomplete { get; set; }

        private bool groupNameErrorVisible;
        public bool GroupNameErrorVisible
        {
            get { return groupNameErrorVisible; }
            set { SetProperty(ref groupNameErrorVisible, value); }
        }

        private bool sicCodeErrorVisible;
        public bool SicCodeErrorVisible
        {
            get { return sicCodeErrorVisible; }
            set { SetProperty(ref sicCodeErrorVisible, value); }
        }

        private bool zipCodeErrorVisible;
        public bool ZipCodeErrorVisible
        {
            get { return zipCodeErrorVisible; }
            set { SetProperty(ref zipCodeErrorVisible, value); }
        }

        private bool zipCodeInvalidErrorVisible;
        public bool ZipCodeInvalidErrorVisible
        {
            get { return zipCodeInvalidErrorVisible; }
            set { SetProperty(ref zipCodeInvalidErrorVisible, value); }
        }

        private bool zipCodeStateErrorVisible;
        public bool ZipCodeStateErrorVisible
        {
            get { return zipCodeStateErrorVisible; }
            set { SetProperty(ref zipCodeStateErrorVisible, value); }
        }

        private string zipCodeStateErroText;
        public string ZipCodeStateErroText
        {
            get { return zipCodeStateErroText; }
            set { SetProperty(ref zipCodeStateErroText, value); }
        }

        private bool agencyErrorVisible;
        public bool AgencyErrorVisible
        {
            get { return agencyErrorVisible; }
            set { SetProperty(ref agencyErrorVisible, value); }
        }

        private bool effectiveErrorVisible;
        public bool EffectiveErrorVisible
        {
            get { return effectiveErrorVisible; }
            set { SetProperty(ref effectiveErrorVisible, value); }
        }

        private Color defaultAgencyBackgroundColor = ConfigurationManager.ButtonLighGrey;
        public Color DefaultAgencyBackgroundColor
        {
            get { return defaultAgencyBackgroundColor; }
            set { SetProperty(ref defaultAgencyBackgroundColor, value); }
        }

        private Color defaultDateBackgroundColor = ConfigurationManager.ButtonLighGrey;
        public Color DefaultDateBackgroundColor
        {
            get { return defaultDateBackgroundColor; }
            set { SetProperty(ref defaultDateBackgroundColor, value); }
        }

        private bool suggestionListVisible;
        /// <summary>
        /// The rest of the form hides while the SIC suggestions show.
        /// </summary>
        public bool SuggestionListVisible
        {
            get { return suggestionListVisible; }
            set { SetProperty(ref suggestionListVisible, value); OnPropertyChanged(nameof(IsSublayoutVisible)); }
        }

        public bool IsSublayoutVisible => !SuggestionListVisible;

        private string sicCodeEntry;
        /// <summary>
        /// Typing asks the page for the SIC codes that match; the choice is cleared until a
        /// suggestion is picked.
        /// </summary>
        public string SicCodeEntry
        {
            get { return sicCodeEntry; }
            set
            {
                SetProperty(ref sicCodeEntry, value);
                if (value == SelectedItem)
                {
                    return;
                }
                SelectedSicCode = null;
                SuggestionListVisible = !string.IsNullOrEmpty(value);
                if (SuggestionListVisible)
                {
                    WaitforsiccodeCalltocomplete = true;
                    MessagingCenter.Send(new CommandMessage(value), "populatSicCodeEvent");
                }
            }
        }

        private string selectedItem;
        /// <summary>
        /// The picked suggestion, "Code(Description)".
        /// </summary>
        public string SelectedItem
        {
            get { return selectedItem; }
            set
            {
                SetProperty(ref selectedItem, value);
                if (value == null)
                {
                    return;
                }
                SelectedSicCode = SicCodeModel?.FirstOrDefault(s => value == s.Code + "(" + s.Description + ")");
                SicCodeErrorVisible = false;
                SuggestionListVisible = false;
                SicCodeEntry = value;
            }
        }

        public ICommand backCommand
        {
            get { return new Command(() => MessagingCenter.Send(new CommandMessage(""), "BackEvent")); }
        }

        /// <summary>
        /// The button carries its agency; choosing it sets the agency and its state.
        /// </summary>
        public ICommand selectAgencyCommand
        {
            get
            {
                return new Command<Dictionary<Button, AgencyModel>>((selection) =>
                {
                    AgencyModel = selection.Values.First();
                    SelectedAgencyStateCode = AgencyModel.StateCode;
                    AgencyErrorVisible = false;
                    MessagingCenter.Send(new CommandMessage(AgencyModel.Name), "QuoteAgencyEvent");
                });
            }
        }

        /// <summary>
        /// Each empty or wrong field shows its error; a complete form goes on to create the quote.
        /// </summary>
        public ICommand NextCommand
        {
            get
            {
                return new Command(() =>
                {
                    GroupNameErrorVisible = GroupNameErrorVisible || string.IsNullOrWhiteSpace(groupNameText);
                    SicCodeErrorVisible = SelectedSicCode == null;
                    ZipCodeErrorVisible = string.IsNullOrEmpty(zipCodeText);
                    AgencyErrorVisible = AgencyModel == null;
                    EffectiveErrorVisible = string.IsNullOrEmpty(EffectiveDate);
                    if (GroupNameErrorVisible || SicCodeErrorVisible || ZipCodeErrorVisible || AgencyErrorVisible || EffectiveErrorVisible
                        || ZipCodeInvalidErrorVisible || ZipCodeStateErrorVisible || postalCodeModel == null)
                    {
                        return;
                    }
                    IsButtonEnabled = false;
                    MessagingCenter.Send(new CommandMessage(""), "NextEvent");
                });
            }
        }

        /// <summary>
        /// The signed-in user's agencies.
        /// </summary>
        public async Task<List<AgencyModel>> GetAgencyDetails()
        {
            var broker = await new AgencyClient(ConfigurationManager.BrokerliteAPI).GetAgenciesByUserId(SessionManager.Instance.UserId);
            var agencies = broker.BrokerAgencies.ToList();
            if (AgencyModel == null)
            {
                AgencyModel = agencies.FirstOrDefault();
                SelectedAgencyStateCode = AgencyModel?.StateCode;
            }
            return agencies;
        }

        /// <summary>
        /// The dates a quote may take effect in the agency's state.
        /// </summary>
        public async Task<List<string>> GetQuoteAbleDates()
        {
            var dates = await new PlanApiClient(ConfigurationManager.PlanApiBasePath).GetEffectiveDates(AgencyModel?.StateId ?? 0);
            MessagingCenter.Send(new CommandMessage(), "QuoteAbleDateEvent");
            return dates;
        }

        /// <summary>
        /// The SIC codes of the local table whose code or description holds the text.
        /// </summary>
        public Task<List<SICCodeModel>> GetSICCodes(string text)
        {
            return Task.FromResult(ConfigurationDatabase.Instance.GetSicCodes()
                .Where(s => s.Code.Contains(text) || s.Description.ToLower().Contains(text.ToLower()))
                .Select(s => new SICCodeModel { Id = s.Id, Code = s.Code, Description = s.Description }).ToList());
        }

        /// <summary>
        /// The counties of the zip in the local postal code table.
        /// </summary>
        public Task<List<PostalCodeModel>> GetPostalCodes(string zipCode)
        {
            return Task.FromResult(ProviderHelper.GetPostalCodesByZipCodes(zipCode).Where(p => p.ZipCode == zipCode)
                .Select(p => new PostalCodeModel { Id = p.Id, ZipCode = p.ZipCode, County = p.County, CountyCode = p.CountyCode, StateCode = p.StateCode, StateName = p.StateName }).ToList());
        }

        /// <summary>
        /// Creates the quote from the form; true when the server gave it an id.
        /// </summary>
        public async Task<bool> CreateQuote()
        {
            NewQuoteModel = new NewQuoteModel
            {
                QuoteName = groupNameText,
                GroupName = groupNameText,
                zipCode = zipCodeText,
                CountyCode = postalCodeModel.CountyCode,
                USState = postalCodeModel.StateCode,
                agencyId = AgencyModel.Id,
                agencyName = AgencyModel.Name,
                BrokerId = SessionManager.Instance.BrokerId,
                BrokerLicenseNumber = SessionManager.Instance.BrokerLicenseNumber,
                UpdatedByOrionBrokerId = SessionManager.Instance.OrionBrokerId,
                sicCode = SelectedSicCode.Code,
                EffectiveDate = EffectiveDate,
                QuoteEnvironmentTypeId = ConfigurationManager.QuoteEnvironmentType,
                QuoteStatusId = ConfigurationManager.QuoteStatusId,
                groupStatusTypeId = ConfigurationManager.GroupStatusTypeId,
                medicareTypeId = ConfigurationManager.MedicareTypeId,
                classificationTypeId = ConfigurationManager.ClassificationTypeId
            };
            var response = await quoteService.CreateQuote(NewQuoteModel);
            return response.QuoteId > 0;
        }
    }
}
