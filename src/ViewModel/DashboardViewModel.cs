/*
 * Drives the dashboard tab on top of InforceBusinessViewModel, whose InforceQuotes, InforceCases,
 * FilterTypes, DefaultInforceType and CarrierLogosModelList it fills. GetDashboardDetails builds
 * the single tile record from the sale service's counts. The Goto methods load case lists, format
 * them through Labelled, switch which of the three panels shows, and send a message carrying the
 * chosen filter. Cases labelled before GetAllCarrierLogos has run get no logo path. The broker ids
 * come from the session, and GetAgenciesByUserId writes the broker's ids back into it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Plugin.Fingerprint;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The home tab: the tiles, and the underwriting cases and inforce business they open. The
    /// inforce part comes from InforceBusinessViewModel.
    /// </summary>
    public class DashboardViewModel : InforceBusinessViewModel
    {
        /// <summary>
        /// Holds the underwriting cases from the last load, by category. FilterUnderwritingCases
        /// only reads from it, so the cases it shows are those of the last GotoUnderwritingCases.
        /// </summary>
        UnderwriterModel underwriterCases = new UnderwriterModel();

        private ObservableCollection<DashboardItem> dashboardItems = new ObservableCollection<DashboardItem>();
        public ObservableCollection<DashboardItem> DashboardItems
        {
            get { return dashboardItems; }
            set { SetProperty(ref dashboardItems, value); }
        }

        private ObservableCollection<QuoteModel> underwritingCaseCollection = new ObservableCollection<QuoteModel>();
        public ObservableCollection<QuoteModel> UnderwritingCaseCollection
        {
            get { return underwritingCaseCollection; }
            set { SetProperty(ref underwritingCaseCollection, value); }
        }

        /// <summary>
        /// The three Show flags choose one panel. The tiles show at start, and every navigation
        /// sets one flag true and the other two false.
        /// </summary>
        private bool showDashboard = true;
        public bool ShowDashboard
        {
            get { return showDashboard; }
            set { SetProperty(ref showDashboard, value); }
        }

        private bool showUnderwritingCases;
        public bool ShowUnderwritingCases
        {
            get { return showUnderwritingCases; }
            set { SetProperty(ref showUnderwritingCases, value); }
        }

        private bool showInforceBusiness;
        public bool ShowInforceBusiness
        {
            get { return showInforceBusiness; }
            set { SetProperty(ref showInforceBusiness, value); }
        }

        private bool isTouchEnabled;
        public bool IsTouchEnabled
        {
            get { return isTouchEnabled; }
            set { SetProperty(ref isTouchEnabled, value); }
        }

        private int selectedPosition;
        public int SelectedPosition
        {
            get { return selectedPosition; }
            set { SetProperty(ref selectedPosition, value); }
        }

        private int underwritingCarouselHeight = 550;
        public int UnderwritingCarouselHeight
        {
            get { return underwritingCarouselHeight; }
            set { SetProperty(ref underwritingCarouselHeight, value); }
        }

        private string total;
        public string Total
        {
            get { return total; }
            set { SetProperty(ref total, value); }
        }

        private string brokerName;
        public string BrokerName
        {
            get { return brokerName; }
            set { SetProperty(ref brokerName, value); }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }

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

        /// <summary>
        /// The reference data and dashboard of the tabs are loaded once.
        /// </summary>
        public bool HasLoaded { get; set; }

        /// <summary>
        /// A quote or provider search page is being opened from the tabs.
        /// </summary>
        public bool HasClicked { get; set; }

        /// <summary>
        /// A tile's page is being opened; further taps wait.
        /// </summary>
        public bool RequestSent { get; set; }

        public ICommand RefreshDashboardCommand
        {
            get
            {
                // Refresh uses the session's OrionBrokerIds, the same ids the case lists use.
                // IsDashboardRefreshing is cleared only after the load completes.
                return new Command(async () =>
                {
                    IsDashboardRefreshing = true;
                    await GetDashboardDetails(SessionManager.Instance.OrionBrokerIds);
                    IsDashboardRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Back from the cases to the tiles.
        /// </summary>
        public ICommand GoToDashboard
        {
            get
            {
                return new Command(() =>
                {
                    ShowDashboard = true;
                    ShowUnderwritingCases = ShowInforceBusiness = false;
                });
            }
        }

        /// <summary>
        /// The signed-in user's broker: its ids and license go to the session.
        /// </summary>
        public async Task GetAgenciesByUserId()
        {
            // The first agency id and the first license number are taken, or the type's default
            // when the broker has none. The name is trimmed, so a missing first or last name
            // leaves no space at the edge.
            var broker = await new AgencyClient(ConfigurationManager.BrokerliteAPI).GetAgenciesByUserId(SessionManager.Instance.UserId);
            var session = SessionManager.Instance;
            session.BrokerId = broker.BrokerId;
            session.OrionBrokerId = broker.OrionBrokerId;
            session.OrionAgencyId = broker.BrokerAgencies.Select(a => a.Id).FirstOrDefault();
            session.BrokerLicenseNumber = broker.BrokerLicenses.Select(l => l.LicenseNumber).FirstOrDefault();
            BrokerName = (broker.FirstName + " " + broker.LastName).Trim();
        }

        public async Task GetAllCarrierLogos()
        {
            // Copies the stored records into the display model. Labelled uses this list to look up
            // each carrier's logo.
            CarrierLogosModelList = (await CarrierLogos.Load()).Select(l => new CarrierLogosModel { CarrierId = l.CarrierId, Name = l.Name, Path = l.Path }).ToList();
        }

        /// <summary>
        /// The tiles' counts for the brokers: underwriting cases, inforce business with its
        /// premium, and service requests.
        /// </summary>
        public async Task GetDashboardDetails(string brokerIds)
        {
            var saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            // Both calls use the same broker ids. A missing count group is replaced by a new
            // model, and a missing category count falls back to 0 below.
            var detail = await saleClient.GetDashboardDetail(brokerIds);
            var premium = await saleClient.GetInforcePremium(brokerIds);
            var underwriting = detail.UnderwriterCases ?? new UnderwriterCountModel();
            var inforce = detail.InforcePolicies ?? new InforceCountModel();
            var cases = detail.Cases ?? new CasesCountModel();
            // The premium is rounded to whole units with group separators. With comma grouping,
            // 12345.6 gives $12,346.
            Total = "$" + premium.ToString("N0");
            // The collection always holds exactly one tile record. The premium text fills both
            // Total and InforcePremiumTotal, and AsOfDate uses today's local date.
            DashboardItems = new ObservableCollection<DashboardItem>
            {
                new DashboardItem
                {
                    // AllCases adds only the active and closed counts, so incomplete cases are
                    // left out. For example, 4 active and 2 closed give 6 whatever the incomplete
                    // count is.
                    UnderwritingCasesCount = underwriting.Total,
                    PendingItemsCount = underwriting.PendingItemCases?.Total ?? 0,
                    IsNewPendingItem = underwriting.PendingItemCases?.IsNewCase ?? false,
                    InJeopardyCount = underwriting.JeopardyCases?.Total ?? 0,
                    IsNewJeopardyCase = underwriting.JeopardyCases?.IsNewCase ?? false,
                    ApprovedCasesCount = underwriting.ApprovedCases?.Total ?? 0,
                    IsNewApprovedCase = underwriting.ApprovedCases?.IsNewCase ?? false,
                    InforceBusinessCount = inforce.Total,
                    AllCasesCount = inforce.AllCases?.Total ?? 0,
                    UpcomingRenewalCount = inforce.UpcomingRenewals?.Total ?? 0,
                    Total = Total,
                    InforcePremiumTotal = Total,
                    AsOfDate = "As of " + DateTime.Today.ToString("MM/dd/yyyy"),
                    AllCases = (cases.ActiveCases?.Total ?? 0) + (cases.ClosedCases?.Total ?? 0),
                    ActiveCase = cases.ActiveCases?.Total ?? 0,
                    ClosedCases = cases.ClosedCases?.Total ?? 0,
                    IncompleteCases = cases.IncompleteCases?.Total ?? 0
                }
            };
            // IsBusy is cleared here but not set in this method.
            IsBusy = false;
        }

        /// <summary>
        /// Asks the sale service whether the session's brokers are eligible and passes the answer
        /// through.
        /// </summary>
        public async Task<bool> EligibleBroker()
        {
            return await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).IsEligibleBroker(SessionManager.Instance.OrionBrokerIds);
        }

        /// <summary>
        /// Loads the brokers' underwriting cases and shows those of the filter: all, approved,
        /// jeopardy or pendingitems.
        /// </summary>
        public async Task GotoUnderwritingCases(string filter)
        {
            IsBusy = true;
            // Every call reloads all categories from the service. FilterUnderwritingCases then
            // picks one of them locally.
            underwriterCases = await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).GetUnderWriterCases(new BrokerDataReuqestModel { brokerNumber = SessionManager.Instance.OrionBrokerIds });
            FilterUnderwritingCases(filter);
            ShowUnderwritingCases = true;
            ShowDashboard = ShowInforceBusiness = false;
            // The filter is lowercased before sending, so the message carries the same form that
            // the switch matched.
            MessagingCenter.Send(new CommandMessage(filter.ToLower()), "SetUnderwritingFilterMessage");
            IsBusy = false;
        }

        /// <summary>
        /// Shows the loaded underwriting cases of the filter, from the first.
        /// </summary>
        public void FilterUnderwritingCases(string filter)
        {
            IEnumerable<QuoteModel> cases;
            // Matching ignores case. Any other text, including all, falls through to the full
            // list.
            switch (filter.ToLower())
            {
                case "approved": cases = underwriterCases.ApprovedCases; break;
                case "jeopardy": cases = underwriterCases.JeopardyCases; break;
                case "pendingitems": cases = underwriterCases.PendingItemCases; break;
                default: cases = underwriterCases.UnderwritingCases; break;
            }
            // Each case is labelled in place, so the objects in the loaded model gain the same
            // labels. The position resets to 0, the first case.
            UnderwritingCaseCollection = new ObservableCollection<QuoteModel>(cases.Select(Labelled));
            SelectedPosition = 0;
        }

        /// <summary>
        /// Loads the brokers' inforce quotes and shows those of the filter: All, AllCases or
        /// UpComingRenewals; the page then selects the filter's chips.
        /// </summary>
        public async Task GoToInforceBusiness(string filter)
        {
            IsBusy = true;
            InforceQuotes = await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).GetInforceQuotes(new BrokerDataReuqestModel { brokerNumber = SessionManager.Instance.OrionBrokerIds });
            // Parse ignores case and throws for a name outside InforceBusinessType. For example,
            // allcases parses to the AllCases value.
            DefaultInforceType = (InforceBusinessType)System.Enum.Parse(typeof(InforceBusinessType), filter, true);
            InforceCases.Clear();
            // Only UpComingRenewals shows the renewals list. All and AllCases both show all cases.
            ParseModelInforceModel(DefaultInforceType == InforceBusinessType.UpComingRenewals ? InforceQuotes.UpcomingRenewals : InforceQuotes.AllCases);
            SelectedPosition = 0;
            // FilterTypes is emptied on each load. The filter itself goes to the page in the
            // message below.
            FilterTypes.Clear();
            ShowInforceBusiness = true;
            ShowDashboard = ShowUnderwritingCases = false;
            MessagingCenter.Send(new CommandMessage(filter), "SetInforceFilterMessage");
            IsBusy = false;
        }

        /// <summary>
        /// Adds the quotes to InforceCases with their display labels.
        /// </summary>
        public void ParseModelInforceModel(List<QuoteModel> quotes)
        {
            // A null list adds nothing. Existing entries stay, which is why GoToInforceBusiness
            // clears InforceCases before calling this.
            foreach (var quote in quotes ?? new List<QuoteModel>())
            {
                InforceCases.Add(Labelled(quote));
            }
        }

        /// <summary>
        /// Fills the display strings in place and returns the same object. Missing dates and counts
        /// leave null labels, and a missing last payment shows NA. Amounts use two decimals, so
        /// 1234.5 gives $1,234.50. The logo is matched on the exact carrier name.
        /// </summary>
        QuoteModel Labelled(QuoteModel quote)
        {
            quote.CarrierLable = quote.Carrier;
            quote.CarrierLogo = CarrierLogosModelList?.FirstOrDefault(l => l.Name == quote.Carrier)?.Path;
            quote.EffectiveDateLable = quote.EffectiveDate?.ToString("MM/dd/yyyy");
            quote.EnrolledEmployeesLable = quote.EnrolledEmployeesCount?.ToString();
            quote.MonthlyPremiumLable = "$" + quote.MonthlyPremium.ToString("N2");
            quote.UnderwritingReceivedDateLable = quote.UnderwritingReceivedDate?.ToString("MM/dd/yyyy");
            quote.SentToCarrierDateLable = quote.SentToCarrierDate?.ToString("MM/dd/yyyy");
            quote.DateApprovedLable = quote.DateApproved?.ToString("MM/dd/yyyy");
            quote.LastPaymentLable = quote.LastPayment == null ? "NA" : "$" + quote.LastPayment.Value.ToString("N2");
            quote.LastPaymentDateLable = quote.LastPaymentDate?.ToString("MM/dd/yyyy");
            return quote;
        }

        public async Task UpdateQuoteStatus(string quoteId)
        {
            // Passes the quote id to the sale service and ignores any result.
            await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).UpdateQuoteStatus(quoteId);
        }

        /// <summary>
        /// Whether the user signs in with the fingerprint.
        /// </summary>
        public void GetPreferenceById(int userId)
        {
            // True only when a stored preference row pairs this user with the fingerprint
            // preference.
            IsTouchEnabled = ConfigurationDatabase.Instance.GetUserLoginPreferences().Any(p => p.UserId == userId && p.LoginPreferenceId == LoginPreference.ThumbPrintPreference);
        }

        /// <summary>
        /// Stores the fingerprint sign-in for the user, or says that the device has none.
        /// </summary>
        public async Task EnableTouch(bool enable)
        {
            // When the device cannot authenticate, only the message is sent. The stored preference
            // and IsTouchEnabled stay as they were.
            if (!await CrossFingerprint.Current.IsAvailableAsync(false))
            {
                MessagingCenter.Send(new CommandMessage("This device has no fingerprint or face sign-in."), "TouchNoSupported");
                return;
            }
            // The clear runs in both cases. Disabling is the clear alone, and enabling adds a new
            // row for the session user after it.
            ConfigurationDatabase.Instance.ClearUserPreference(LoginPreference.ThumbPrintPreference);
            if (enable)
            {
                ConfigurationDatabase.Instance.SaveUserLoginPreference(new UserLoginPreference { UserId = SessionManager.Instance.UserId, LoginPreferenceId = LoginPreference.ThumbPrintPreference });
            }
            IsTouchEnabled = enable;
        }
    }
}
