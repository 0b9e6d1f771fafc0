/*
 * Drives the service request form. Typing three or more characters into SearchText queries the
 * sale API for matching quotes and groups, appends an "Other" entry and shows the suggestions.
 * IsSelected, QuoteId, QuoteName and NotSoldQuoted are public and set from outside; on new typing
 * this class only clears GroupSelected. SaveCommand builds a Case from these values and the
 * session, with compliance and account management requests differing in record type, category and
 * subtype fields. When AttachmentRequired is set, the Case goes to the required documents page
 * instead of being submitted.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Models.Request;
using GARVADEX.BrokerApp.Models.Response;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Views;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The request form: the quote or group it concerns, found by search, and the comment.
    /// </summary>
    public class TellUsYourRequestViewModel : BaseViewModel
    {
        string requestTitle;
        string buttonText;
        string searchText;
        string comment;
        bool displayCommentBox;
        bool suggestionListVisible;
        bool groupSelected;
        bool notSoldQuoted;
        /// <summary>
        /// Replaced as a whole by each search rather than updated in place.
        /// </summary>
        ObservableCollection<SerachResponse> suggestions = new ObservableCollection<SerachResponse>();

        /// <summary>
        /// Chooses between the compliance values and those of SubTypeRequestModel, both in the
        /// search request and in NewTicket.
        /// </summary>
        public bool IsComplianceRequest { get; set; }

        /// <summary>
        /// Copied into the Case's ComplianceType only for compliance requests.
        /// </summary>
        public string Compliance_Type__c { get; set; }

        public bool AttachmentRequired { get; set; }

        /// <summary>
        /// Must be non-null for non-compliance requests, because NewTicket and the search read its
        /// RequestType and SubtypeSelection directly in that case.
        /// </summary>
        public Configuration.Schema.SubTypeRequest SubTypeRequestModel { get; set; }

        public bool IsProviderSearch { get; set; }

        public string RequestTitle
        {
            get { return requestTitle; }
            set { SetProperty(ref requestTitle, value); }
        }

        public string ButtonText
        {
            get { return buttonText; }
            set { SetProperty(ref buttonText, value); }
        }

        public bool DisplayCommentBox
        {
            get { return displayCommentBox; }
            set { SetProperty(ref displayCommentBox, value); }
        }

        public string Comment
        {
            get { return comment; }
            set { SetProperty(ref comment, value); }
        }

        /// <summary>
        /// Set when a suggestion is chosen; typing then no longer searches.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// The search text; three or more letters typed search the broker's quotes and groups.
        /// </summary>
        public string SearchText
        {
            get { return searchText; }
            set
            {
                // The value is stored first, so the bound entry shows it even when no search runs.
                SetProperty(ref searchText, value);
                // While a suggestion is selected, setting the text neither clears GroupSelected
                // nor starts a search.
                if (!IsSelected)
                {
                    GroupSelected = false;
                    // Started without awaiting: the setter returns at once and the suggestions
                    // arrive when the query completes, one query per qualifying change.
                    _ = SearchQuoteGroup(value);
                }
            }
        }

        public ObservableCollection<SerachResponse> Suggestions
        {
            get { return suggestions; }
            set { SetProperty(ref suggestions, value); }
        }

        public bool SuggestionListVisible
        {
            get { return suggestionListVisible; }
            set { SetProperty(ref suggestionListVisible, value); }
        }

        /// <summary>
        /// A quote or group is chosen, so the request can be saved.
        /// </summary>
        public bool GroupSelected
        {
            get { return groupSelected; }
            // Also raises SubmissionVisible, because that property only mirrors this one and has
            // no setter to raise it.
            set { SetProperty(ref groupSelected, value); OnPropertyChanged(nameof(SubmissionVisible)); }
        }

        public bool SubmissionVisible => GroupSelected;

        /// <summary>
        /// The chosen item is "Other": the request concerns no sold or quoted case.
        /// </summary>
        public bool NotSoldQuoted
        {
            get { return notSoldQuoted; }
            set { SetProperty(ref notSoldQuoted, value); }
        }

        /// <summary>
        /// Sent as the Case's QuoteId unless NotSoldQuoted is set.
        /// </summary>
        public int QuoteId { get; set; }

        /// <summary>
        /// Always sent as QuoteName; also sent as GroupName only when NotSoldQuoted is false.
        /// </summary>
        public string QuoteName { get; set; }

        public ICommand BackCommand
        {
            get
            {
                return new Command(async () => await Application.Current.MainPage.Navigation.PopAsync());
            }
        }

        /// <summary>
        /// A request that needs a document goes on to the document page; any other is created.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Built before branching, so both paths carry the same values.
                    var ticket = NewTicket();
                    if (AttachmentRequired)
                    {
                        // The Case is handed over with NotEditRequest true and is not submitted on
                        // this path.
                        await Application.Current.MainPage.Navigation.PushAsync(new RequiredDocumentsPage(new RequiredDocumentViewModel
                        {
                            SubTypeRequestModel = SubTypeRequestModel,
                            Ticket = ticket,
                            NotEditRequest = true
                        }));
                        return;
                    }
                    // Only the direct submit path raises IsBusy; the document path returns before
                    // this.
                    IsBusy = true;
                    await ServiceRequestTicket.Submit(ticket);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Fills the suggestions with the broker's quotes and groups that hold the text, followed
        /// by "Other".
        /// </summary>
        public async Task SearchQuoteGroup(string text)
        {
            // Null, empty or shorter than three characters hides the list without a query; "ab"
            // hides it, "abc" searches.
            if (string.IsNullOrEmpty(text) || text.Length < 3)
            {
                SuggestionListVisible = false;
                return;
            }
            // Compliance requests search by the compliance record type id, others by the subtype's
            // RequestType. AmSubType is passed whenever SubTypeRequestModel is present.
            var found = await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).SearchQuoteGroup(new SearchRequest
            {
                RequestType = IsComplianceRequest ? ConfigurationManager.RecordTypeId_ComplianceType : SubTypeRequestModel.RequestType,
                OrionBrokerId = SessionManager.Instance.OrionBrokerIds,
                Search = text,
                AmSubType = SubTypeRequestModel?.AM_Subtype__c
            });
            // Added after the results with NotOther false, so "Other" is always the last
            // suggestion, even when nothing matched.
            found.Add(new SerachResponse { NotOther = false, Name = "Other" });
            // A new collection goes through the setter, so bound lists receive a change
            // notification.
            Suggestions = new ObservableCollection<SerachResponse>(found);
            SuggestionListVisible = true;
        }

        /// <summary>
        /// Maps the form and the session onto a new Case with Action "I", Status New and Priority
        /// Medium. Compliance requests get AMSubtype null and type and category "Compliance". Other
        /// requests get ComplianceType null and take their type from SubTypeRequestModel. Choosing
        /// "Other" (NotSoldQuoted) nulls QuoteId and GroupName but still sends QuoteName.
        /// RequestTitle fills both Title and Subject, and CreatedDate is local time.
        /// </summary>
        Case NewTicket()
        {
            var session = SessionManager.Instance;
            return new Case
            {
                Action = "I",
                Status = "New",
                Origin = "WBBroker",
                Priority = "Medium",
                BrokerId = session.OrionBrokerId,
                BrokerNumber = session.OrionBrokerId.ToString(),
                RecordTypeId = IsComplianceRequest ? ConfigurationManager.RecordTypeId_ComplianceType : ConfigurationManager.RecordTypeId_AccountManagement,
                Category = IsComplianceRequest ? "Compliance" : "Account Management",
                ComplianceType = IsComplianceRequest ? Compliance_Type__c : null,
                AMSubtype = IsComplianceRequest ? null : SubTypeRequestModel.SubtypeSelection,
                Type = IsComplianceRequest ? "Compliance" : SubTypeRequestModel.RequestType,
                Title = RequestTitle,
                Subject = RequestTitle,
                Description = Comment,
                QuoteId = NotSoldQuoted ? (int?)null : QuoteId,
                QuoteName = QuoteName,
                GroupName = NotSoldQuoted ? null : QuoteName,
                SuppliedName = session.FirstName + " " + session.LastName,
                SuppliedEmail = session.Username,
                CreatedDate = DateTime.Now
            };
        }
    }
}
