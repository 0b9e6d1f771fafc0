/*
 * Backs the screen where a broker answers the pending items on a quote. It holds the items and the
 * chosen one, and turns list selection and the back and submit taps into MessagingCenter
 * broadcasts that the page handles. SaveComments posts each item's Response to the sale API. Only
 * if that succeeds does SendEmail mail an HTML summary, built by CreateHtml, from the signed-in
 * user to the quote's underwriter. GetShareFile separately looks up the share-file record for an
 * underwriter address and keeps it in ShareFile.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using GARVADEX.BrokerApp.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.ServiceClients;
using Plugin.GoogleAnalytics;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class PendingItemsResponseViewModel : BaseViewModel
    {
        private PendingItemModel _selectedPendingItemModel;

        private ShareFileModel _shareFile;
        /// <summary>
        /// Two-way bindable store behind SelectedItem, so a selection written by the view goes
        /// through the SelectedItem setter below.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
           "SelectedItem",
           typeof(object),
           typeof(PendingItemsViewModel),
           default(object), Xamarin.Forms.BindingMode.TwoWay);

        /// <summary>
        /// Typed copy of the last non-null selection; clearing SelectedItem leaves it unchanged.
        /// </summary>
        public PendingItemModel SelectedPendingItemModel
        {
            get { return _selectedPendingItemModel; }
            set
            {
                this.SetProperty(ref _selectedPendingItemModel, value);
            }
        }

        /// <summary>
        /// Set by GetShareFile; null when no record matched the address given there.
        /// </summary>
        public ShareFileModel ShareFile
        {
            get { return _shareFile; }
            set
            {
                this.SetProperty(ref _shareFile, value);
            }
        }
        private ObservableCollection<PendingItemModel> _pendingItems;

        /// <summary>
        /// Created empty in the constructor so a bound list never starts on null; replacing it
        /// through the setter raises change notification.
        /// </summary>
        public ObservableCollection<PendingItemModel> PendingItems
        {
            get { return _pendingItems; }
            set { this.SetProperty(ref _pendingItems, value); }
        }


        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                // The value is stored before the cast, so the bindable property already holds it
                // even if the cast then throws for an object that is not a PendingItemModel.
                SetValue(SelectedItemProperty, value);
                PendingItemModel pendingItemModel = (PendingItemModel)value;
                // A null selection, as when a list clears its highlight, passes the cast but sends
                // no event and keeps the previous SelectedPendingItemModel.
                if (pendingItemModel != null)
                {
                    this.SelectedPendingItemModel = pendingItemModel;
                    // Listeners must read the chosen item from SelectedPendingItemModel; the
                    // message itself carries only the status text.
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "SelectedItemEvent");
                }
            }
        }

        public PendingItemsResponseViewModel()
        {
            PendingItems = new ObservableCollection<PendingItemModel>();
        }
        /// <summary>
        /// The analytics event is sent each time a binding reads this property, not when the
        /// command runs. Each read also builds a new Command, whose execution only broadcasts
        /// BackEvent.
        /// </summary>
        public ICommand backCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("PendingItemResponseView", "backCommand");
                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "BackEvent");
                });
            }
        }
        /// <summary>
        /// Same pattern as backCommand: tracking happens on read, and executing broadcasts
        /// SubmitEvent, which carries no items, for the page to act on.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("PendingItemResponseView", "SubmitCommand");

                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "SubmitEvent");
                });
            }
        }

        /// <summary>
        /// The sender is the session username and the recipient is the quote's underwriter. A new
        /// dashboard client is made on each call, and the result is whatever that client's
        /// SendEmail returns.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SendEmail(List<PendingItemModel> pendingItems, QuoteModel quoteModel)
        {
            EmailModel emailModel = new EmailModel();
            emailModel.fromEmail = SessionManager.Instance.Username;
            emailModel.ToEmail = quoteModel.UnderWriterEmail;
            emailModel.MailBody = CreateHtml(pendingItems, quoteModel);
            emailModel.Subject = "Pending Items Response";

            DashboardApiClient dashboardApiClient = new DashboardApiClient(ConfigurationManager.DashboardApiBasePath);

            return await dashboardApiClient.SendEmail(emailModel);
        }
        public string CreateHtml(List<PendingItemModel> pendingItems, QuoteModel quoteModel)
        {
            // The body starts with a single space, and every fragment is appended by concatenation
            // in the order the reader sees it.
            string htmlText = " ";

            htmlText += "<h3 align='center' style='text-align:center'><u>GROUP CASE STATUS</u><u5:p></u5:p><o:p></o:p></h3>";

            // Two side-by-side cells, 48% and 52% wide. The left one holds today's date in the
            // device's short-date format and the underwriter address as a mailto link. The right
            // one holds the quote name, quote number and carrier. Quote fields are HTML-encoded
            // before insertion, and an empty or null carrier shows NA.
            htmlText += "<table class='MsoNormalTable' border='0' cellspacing='0' cellpadding='0' width='100%'" +
                        " style='width:100.0%;mso-cellspacing:0in;mso-yfti-tbllook:1184;mso-padding-alt: " +
                        "0in 0in 0in 0in'> <tbody><tr> <td width='48%' valign='top' style='width:48.0%;padding:0in 0in 0in 0in'>" +

                        " <table class='MsoNormalTable' border='0' cellspacing='0' cellpadding='0' width='100%' " +
                        "style='width:100.0%;mso-cellspacing:0in;mso-yfti-tbllook:1184;mso-padding-alt: " +
                        "0in 0in 0in 0in'> <tbody><tr> <td width='20%' style='width:20.0%;padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'>Date:<u5:p></u5:p><o:p></o:p></p> </td> <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'><b>" + DateTime.Now.ToShortDateString() + "</b><u5:p></u5:p><o:p></o:p></p> " +
                        "</td> </tr> <tr> <td style='padding:0in 0in 0in 0in;'>" +
                        " <p class='MsoNormal'> <u5:p></u5:p><o:p></o:p></p> </td> <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'><u5:p></u5:p><o:p></o:p></p> </td> </tr> <tr> <td style='padding:0in 0in 0in 0in ;'>" +
                        " <p class='MsoNormal'><u5:p></u5:p><o:p></o:p></p> </td> <td style='padding:0in 0in 0in 0in'></td> </tr> <tr>" +
                        " <td style='padding:0in 0in 0in 0in'> <p class='MsoNormal'>Email:<u5:p></u5:p><o:p></o:p></p>" +
                        " </td> <td style='padding:0in 0in 0in 0i'>" +
                        " <p class='MsoNormal'><a href='mailto:" + WebUtility.HtmlEncode(quoteModel.UnderWriterEmail) + "'>" + WebUtility.HtmlEncode(quoteModel.UnderWriterEmail) + "</a><u5:p></u5:p><o:p></o:p></p>" +
                        " </td> </tr> </tbody></table> </td> <td width='52%' valign='top' style='width:52.0%;padding:0in 0in 0in 0i'>" +
                        " <table class='MsoNormalTable' border='0' cellspacing='0' cellpadding='0' width='100%' style='width:100.0%;mso-cellspacing:0in;mso-yfti-tbllook:" +
                        "1184;mso-padding-alt: 0in 0in 0in 0in'> <tbody><tr> <td width='20%' style='width:20.0%;padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'>Re:<u5:p></u5:p><o:p></o:p></p> </td>" +
                        " <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'><b><i>" + WebUtility.HtmlEncode(quoteModel.Name) + "</i></b><u5:p></u5:p><o:p></o:p></p>" +
                        " </td> </tr> <tr> <td style='padding:0in 0in 0in 0in'> <p class='MsoNormal'>Quote:<u5:p></u5:p><o:p></o:p></p>" +
                        " </td> <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'><i>" + WebUtility.HtmlEncode(quoteModel.QuoteNumber) + "</i><u5:p></u5:p><o:p></o:p></p> " +
                        "</td> </tr> <tr> <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'>Carrier:<u5:p></u5:p><o:p></o:p></p> " +
                        "</td> <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'><b><i>" + (String.IsNullOrEmpty(quoteModel.Carrier) ? "NA" : WebUtility.HtmlEncode(quoteModel.Carrier)) + "</i></b><u5:p></u5:p><o:p></o:p></p>" +
                        " </td> </tr> <tr> <td style='padding:0in 0in 0in 0in; display:none;'>" +
                        " <p  class='MsoNormal'><u5:p></u5:p><o:p></o:p></p> " +
                        "</td> <td style='padding:0in 0in 0in 0in'>" +
                        " <p class='MsoNormal'><b><i></i></b><u5:p></u5:p><o:p></o:p></p> </td> </tr> <tr>" +
                        " <td style='padding:0in 0in 0in 0in'></td>" +
                        " <td style='padding:0in 0in 0in 0in'></td> </tr>" +
                        " <tr> <td style='padding:0in 0in 0in 0in'></td>" +
                        " <td style='padding:0in 0in 0in 0in'></td> </tr>" +
                        " </tbody></table> </td> </tr> </tbody></table>";


            // Shows the full month name, the day without a leading zero and a four-digit year.
            // When EffectiveDate is null, the ?. yields null and nothing follows the label.
            htmlText += "<p><b>Requested Effective Date:&nbsp;&nbsp;" + quoteModel.EffectiveDate?.ToString("MMMM d, yyyy") + " </b><u5:p></u5:p><o:p></o:p></p>";

            htmlText += "<p>Thanks again for submitting the above referenced case!&nbsp; We have completed our initial review and are providing you a detailed pending item list.&nbsp; Once " +
                        "we have received the outstanding item(s), your case will be sent to the carrier via the fastest delivery mode available.&nbsp; Securing the shortest " +
                        "underwriting turnaround time for your valued client is our mission! <u5:p></u5:p><o:p></o:p></p>";
            htmlText += "<p><b>Please reply to this email with the responses to the Pending Item(s) below.</b> <u5:p></u5:p><o:p></o:p></p>";

            htmlText += "________</b><u5:p></u5:p><o:p></o:p></p><br>";


            // Each item adds its heading, item text and a Respond line as plain lines, not list
            // entries. An empty list leaves the body ending at the separator.
            foreach (PendingItemModel item in pendingItems)
            {

                htmlText +=   WebUtility.HtmlEncode(item.Heading) + " <br> " + WebUtility.HtmlEncode(item.Item) + " <br>";
                // A null Response gives an empty Respond line; otherwise the broker's text is
                // encoded, so any markup typed in a response shows literally.
                htmlText += "Respond:" + (item.Response == null ? "" : WebUtility.HtmlEncode(item.Response)) + "<br><br>";

            }
            return htmlText;
        }

        /// <summary>
        /// Saves the comments first, then sends the e-mail. It returns true only when both
        /// succeed; a failed save stops the e-mail from being sent. An exception from either
        /// call propagates.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SaveComments(List<PendingItemModel> pendingItems, QuoteModel quoteModel)
        {
            SaleClient saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            // The same list feeds both the save and the e-mail, so the stored comments and the
            // mailed responses come from the same Response values.
            List<PendingItemCommentRequest> pendingItemComments = SerializePendingComments(pendingItems);
            if (!await saleClient.SavePendingItemComments(pendingItemComments))
            {
                return false;
            }
            return await SendEmail(pendingItems, quoteModel);
        }

        /// <summary>
        /// Builds one request per item, in list order, pairing PendingItemId with the raw Response.
        /// Null responses are passed through, and an empty input yields an empty list.
        /// </summary>
        public List<PendingItemCommentRequest> SerializePendingComments(List<PendingItemModel> pendingItems)
        {
            List<PendingItemCommentRequest> pendingItemComments = new List<PendingItemCommentRequest>();

            foreach (var item in pendingItems)
            {
                PendingItemCommentRequest pendingItemComment = new PendingItemCommentRequest();
                pendingItemComment.PendingItemId = item.PendingItemId;
                pendingItemComment.CommentText = item.Response;
                pendingItemComments.Add(pendingItemComment);
            }

            return pendingItemComments;
        }

        /// <summary>
        /// Fetches every share-file record and keeps the first whose UnderwriterEmail equals the
        /// given address, ignoring case. It stores that record in ShareFile before returning it;
        /// with no match, both are null. string.Equals also treats two nulls as equal, so a null
        /// address matches a record with no UnderwriterEmail.
        /// </summary>
        public async System.Threading.Tasks.Task<ShareFileModel> GetShareFile(string email)
        {
            SaleClient saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            List<ShareFileModel> shareFileModels = await saleClient.GetShareFiles();
            return this.ShareFile = shareFileModels.Where(x => string.Equals(x.UnderwriterEmail, email, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

        }
    }
}
