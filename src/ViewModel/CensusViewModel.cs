/*
 * Backs the census step of a quote: it holds the employee count, average age, font sizes and an
 * error flag for binding, and its two commands only log an analytics event and broadcast a
 * MessagingCenter message. AddQuoteMembers turns the count and age into identical placeholder
 * employees and posts them as the quote's census. On a non-empty reply it adds an age and
 * headcount suffix to the quote name, saves the quote and copies the server ids onto the local
 * members. Both methods read the NewQuoteModel given to the constructor, and QuoteMembers is
 * replaced on every submission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.GoogleAnalytics;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class CensusViewModel : BaseViewModel
    {
        List<QuoteMember> _quoteMembers;
        public List<QuoteMember> QuoteMembers
        {
            get
            {
                return _quoteMembers;
            }
            set
            {
                SetProperty(ref _quoteMembers, value);
            }
        }
        public NewQuoteModel newQuoteModel;
        public GroupModel groupModel;
        public Service.QuoteService quoteService;

        int _numberofEmployees;
        int _avgAgeofEmployees;
        bool errorLabelVisible;

        int groupAndCarrierFontSize = 16;
        public int GroupAndCarrierFontSize
        {
            get
            {
                return groupAndCarrierFontSize;
            }
            set
            {
                SetProperty(ref groupAndCarrierFontSize, value);
            }

        }

        int censusFontSize = 20;
        public int CensusFontSize
        {
            get
            {
                return censusFontSize;
            }
            set
            {
                SetProperty(ref censusFontSize, value);
            }

        }

        /// <summary>
        /// The constructor gives each instance its own QuoteService, which AddQuoteMembers uses to
        /// save the renamed quote.
        /// </summary>
        public CensusViewModel(NewQuoteModel _newQuoteModel)
        {
            newQuoteModel = _newQuoteModel;
            quoteService = new Service.QuoteService();
        }
        public int NumberofEmployees
        {
            get
            {
                return _numberofEmployees;
            }
            set
            {
                SetProperty(ref _numberofEmployees, value);
            }
        }

        public int AvgAgeofEmployees
        {
            get
            {
                return _avgAgeofEmployees;
            }
            set
            {
                SetProperty(ref _avgAgeofEmployees, value);
            }

        }
        public bool ErrorLabelVisible
        {
            get
            {
                return errorLabelVisible;
            }
            set
            {
                SetProperty(ref errorLabelVisible, value);
            }

        }

        public ICommand backCommand
        {
            get
            {
                // The event is sent when the command executes, not on each binding read.
                return new Command(() =>
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("CensusView", "backCommand");
                    // On back, this class only sends the message with an empty payload; whatever
                    // handles BackEvent decides what happens.
                    MessagingCenter.Send(new CommandMessage(""), "BackEvent");
                });
            }
        }

        public ICommand NextCommand
        {
            get
            {
                return new Command(() =>
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("CensusView", "NextCommand");
                    // The button is disabled before the message goes out, so repeated taps are
                    // blocked. Nothing in this class sets it back to true.
                    IsButtonEnabled = false;
                    // This command only signals; the census is not submitted from here.
                    MessagingCenter.Send(new CommandMessage(""), "CensusNextEvent");
                });
            }
        }

        /// <summary>
        /// Returns true only when the server returned at least one member, the quote was saved and
        /// the ids were copied. It returns false on an empty reply or any exception.
        /// </summary>
        public async Task<bool> AddQuoteMembers(int numberOfEmployee, int avgAge)
        {
            try
            {
                QuoteMembers = GetQuoteMembers(numberOfEmployee, avgAge);
                var employeeRequestModel = new EmployeeRequestModel() { IsAncillaryCoverageAvailable = false, IsCensusChange = false, quoteId = newQuoteModel.QuoteId, QuoteMembers = QuoteMembers };
                var quoteClient = new QuoteClient(ConfigurationManager.QuoteliteApiBasePath);
                var addQuoteMembersResult = await quoteClient.CreateQuoteCensus(employeeRequestModel);

                // An empty reply leaves the quote name and the saved quote unchanged.
                if (addQuoteMembersResult.Count > 0)
                {
                    // Strips an earlier "-Age:..-EEs:.." suffix so that resubmitting the census
                    // does not stack suffixes; a hyphen in the base name stays.
                    if (newQuoteModel.QuoteName.Contains("-Age:"))
                        newQuoteModel.QuoteName = newQuoteModel.QuoteName.Substring(0, newQuoteModel.QuoteName.IndexOf("-Age:"));
                    // For example, a quote named Acme with avgAge 40 and 12 employees becomes
                    // Acme-Age:40-EEs:12, used as both group and quote name.
                    var _quoteName = newQuoteModel.QuoteName + "-Age:" + avgAge + "-EEs:" + numberOfEmployee;
                    newQuoteModel.GroupName = _quoteName;
                    newQuoteModel.QuoteName = _quoteName;
                    // The quote is saved before the ids are matched, and the result of CreateQuote
                    // is not inspected.
                    await quoteService.CreateQuote(newQuoteModel);
                    foreach (var _member in addQuoteMembersResult)
                    {
                        // Server results are matched back to local members by last name, compared
                        // case-insensitively. The names are unique only because GetQuoteMembers
                        // numbers them EE(1), EE(2) and so on. A returned name with no local match
                        // makes FirstOrDefault yield null, which throws, and the catch then logs it
                        // and reports false after the quote has already been saved.
                        QuoteMembers.Where(x => x.LastName.ToLower() == _member.LastName.ToLower()).FirstOrDefault().Id = _member.Id;
                    }
                    return true;
                }
                return false;

            }
            catch (Exception ex)
            {
                Helper.CustomAnalytics.CustomExceptionLog("AddQuoteMembers", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds numberOfEmployee members that differ only in LastName and Order. Zero or a
        /// negative count gives an empty list, which AddQuoteMembers still sends.
        /// </summary>
        List<QuoteMember> GetQuoteMembers(int numberOfEmployee, int avgAge)
        {
            try
            {
                var toDate = Convert.ToDateTime(newQuoteModel.EffectiveDate);
                List<QuoteMember> quoteMembers = new List<QuoteMember>();

                // Every member gets the same birth date, 1 January of the year that lies avgAge
                // years before the effective date. With an effective date in year Y and avgAge 40,
                // that is 1 January of Y minus 40.
                var yearsValue = toDate.AddYears(-avgAge);
                // The text is parsed with the current culture, but 01/01 means 1 January under
                // day-first and month-first orders alike.
                var date = Convert.ToDateTime("01/01/" + yearsValue.Year);
                for (int i = 0; i < numberOfEmployee; i++)
                {
                    QuoteMember inputData = new QuoteMember();
                    inputData.QuoteId = newQuoteModel.QuoteId;
                    inputData.Age = avgAge;
                    inputData.CountyCode = newQuoteModel.CountyCode;
                    inputData.Dependents = new List<QuoteMember>();
                    inputData.DOB = date;
                    inputData.GenderTypeId = ConfigurationManager.GenderTypeId;
                    inputData.MemberTypeId = ConfigurationManager.MemberTypeId;
                    inputData.FirstName = "";
                    // Order is zero-based while the name is one-based, so i = 0 gives Order 0 and
                    // LastName EE(1). These distinct names are what AddQuoteMembers matches on.
                    inputData.LastName = "EE(" + (i + 1) + ")";
                    inputData.State = newQuoteModel.USState;
                    inputData.Salary = 0;
                    // Both audit fields take the signed-in user id from the session singleton.
                    inputData.CreatedBy = SessionManager.Instance.UserId;
                    inputData.UpdatedBy = SessionManager.Instance.UserId;
                    inputData.CreatedDate = DateTime.Now;
                    inputData.UpdatedDate = DateTime.Now;
                    inputData.ZipCode = newQuoteModel.zipCode;
                    inputData.Order = i;
                    inputData.IsCobra = false;
                    inputData.IsMedicare = false;
                    inputData.IsTobacco = false;
                    inputData.IsEmployerZipCode = true;
                    inputData.IsDisabled = false;
                    inputData.DependentStatus = false;
                    inputData.IncludeMedical = true;
                    quoteMembers.Add(inputData);
                }
                return quoteMembers;
            }
            catch
            {
                // Any failure, such as an effective date that cannot be converted, yields an empty
                // list instead of an exception.
                return new List<QuoteMember>();
            }
        }
    }
}
