/*
 * Backs the pending-items list for one quote. GetPendingItems clears the screen, loads the quote's
 * items from the sale API, numbers them, gives each a heading and sets the count text and the
 * documents link. Taps on the list and on the back, submit and view-documents controls become
 * MessagingCenter broadcasts or an opened URI. SaveComments and SendEmail are separate steps here,
 * so the caller decides whether and in what order to store responses and mail the underwriter.
 * CreateHtml and SerializePendingComments build their payloads from the same item list.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using GARVADEX.BrokerApp.Models;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Windows.Input;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.ServiceClients;
using Plugin.Fingerprint.Abstractions;
using Plugin.GoogleAnalytics;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class PendingItemsViewModel : BaseViewModel
    {
        /// <summary>
        /// Count text shown above the list, set only by GetPendingItems.
        /// </summary>
        private string itemCount;
        /// <summary>
        /// True after a load returned at least one item, false after an empty load.
        /// </summary>
        private bool anyPendingItem;
        public string ItemCount
        {
            get { return itemCount; }
            set
            {
                this.SetProperty(ref itemCount, value);
            }
        }

        public bool AnyPendingItem
        {
            get { return anyPendingItem; }
            set
            {
                this.SetProperty(ref anyPendingItem, value);
            }
        }


        /// <summary>
        /// Plain property without change notification; only ViewDocuments tells the view to show
        /// the link, and GetPendingItems resets both at the start of every load.
        /// </summary>
        public string ViewDocumentsUrl { get; set; }
        private bool viewDocuments;
        public bool ViewDocuments
        {
            get { return viewDocuments; }
            set
            {
                this.SetProperty(ref viewDocuments, value);
            }
        }

        /// <summary>
        /// SelectedQuoteModel starts as an empty quote so bindings to its fields have an object
        /// before a real quote is assigned.
        /// </summary>
        public PendingItemsViewModel()
        {
            PendingItems = new ObservableCollection<PendingItemModel>();
            SelectedQuoteModel = new QuoteModel();

        }

        private PendingItemModel _selectedPendingItemModel;
        /// <summary>
        /// Typed copy of the last non-null SelectedItem; a null selection leaves it as it was.
        /// </summary>
        public PendingItemModel SelectedPendingItemModel
        {
            get { return _selectedPendingItemModel; }
            set
            {
                this.SetProperty(ref _selectedPendingItemModel, value);
            }
        }
        private ObservableCollection<PendingItemModel> _pendingItems;

        public ObservableCollection<PendingItemModel> PendingItems
        {
            get { return _pendingItems; }
            set { this.SetProperty(ref _pendingItems, value); }
        }
        /// <summary>
        /// Two-way bindable store behind SelectedItem, so a selection written by the view reaches
        /// its setter.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            "SelectedItem",
            typeof(object),
            typeof(PendingItemsViewModel),
            default(object), Xamarin.Forms.BindingMode.TwoWay);

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                // Stored before the cast, so a value that is not a PendingItemModel is kept even
                // though the cast then throws.
                SetValue(SelectedItemProperty, value);
                var pendingItem = (PendingItemModel)value;
                if (pendingItem != null)
                {
                    this.SelectedPendingItemModel = pendingItem;
                    // This is SelectedItemEvent, which differs from the SelectItemEvent sent by
                    // SelectItemCommand; subscribers must listen for the right name.
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "SelectedItemEvent");
                }
            }
        }

        /// <summary>
        /// Analytics are sent on each read of the property, and each read returns a new Command
        /// that only broadcasts BackEvent.
        /// </summary>
        public ICommand backCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("PendingItemsView", "backCommand");
                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "BackEvent");
                });
            }
        }
        /// <summary>
        /// Opens ViewDocumentsUrl with the system handler. It expects GetPendingItems to have
        /// stored an absolute URL first, because new Uri throws on null or on a relative string.
        /// </summary>
        public ICommand ViewDocumentsCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("PendingItemsView", "ViewDocumentsCommand");
                return new Command(async () => {
                    Device.OpenUri(new Uri(ViewDocumentsUrl));
                });
            }
        }

        /// <summary>
        /// Command&lt;object&gt; forwards the command parameter inside the CommandMessage, so the
        /// SubmitPendingItems subscriber receives whatever the view binds as CommandParameter.
        /// </summary>
        public ICommand SubmitPendingItemsCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("PendingItemsView", "SubmitPendingItemsCommand");
                return new Command<object>(async (p) =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success", p), "SubmitPendingItems");
                });
            }
        }

        /// <summary>
        /// Broadcasts SelectItemEvent with no payload, so the chosen item has to be read from
        /// SelectedPendingItemModel.
        /// </summary>
        public ICommand SelectItemCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("PendingItemsView", "SelectItemCommand");
                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success"), "SelectItemEvent");
                });
            }
        }

        QuoteModel selectedQuoteModel;
        public QuoteModel SelectedQuoteModel
        {
            get { return selectedQuoteModel; }
            set
            {
                this.SetProperty(ref selectedQuoteModel, value);
            }
        }
        /// <summary>
        /// Unlike the response screen's version, this saves only and sends no e-mail. The caller
        /// must call SendEmail separately if one is needed. True only when the save succeeded.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SaveComments(List<PendingItemModel> pendingItems, QuoteModel quoteModel)
        {
            SaleClient saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            List<PendingItemCommentRequest> pendingItemComments = SerializePendingComments(pendingItems);
            return await saleClient.SavePendingItemComments(pendingItemComments);
        }

        /// <summary>
        /// Sends from the session user to the quote's underwriter, with the body from CreateHtml
        /// below. The result is whatever the new dashboard client returns.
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
            // Builds the same header, effective-date line and intro text as the response screen's
            // CreateHtml; only the per-item markup differs.
            string htmlText = " ";

            htmlText += "<h3 align='center' style='text-align:center'><u>GROUP CASE STATUS</u><u5:p></u5:p><o:p></o:p></h3>";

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


            htmlText += "<p><b>Requested Effective Date:&nbsp;&nbsp;" + quoteModel.EffectiveDate?.ToString("MMMM d, yyyy") + " </b><u5:p></u5:p><o:p></o:p></p>";

            htmlText += "<p>Thanks again for submitting the above referenced case!&nbsp; We have completed our initial review and are providing you a detailed pending item list.&nbsp; Once " +
                        "we have received the outstanding item(s), your case will be sent to the carrier via the fastest delivery mode available.&nbsp; Securing the shortest " +
                        "underwriting turnaround time for your valued client is our mission! <u5:p></u5:p><o:p></o:p></p>";
            htmlText += "<p><b>Please reply to this email with the responses to the Pending Item(s) below.</b> <u5:p></u5:p><o:p></o:p></p>";

            htmlText += "________</b><u5:p></u5:p><o:p></o:p></p><br>";


            // Each item is wrapped in its own single-entry ul, so two items give two separate
            // bulleted lists rather than one list of two.
            foreach (PendingItemModel item in pendingItems)
            {
                htmlText += "<ul>";
                htmlText += "<li>";
                htmlText += WebUtility.HtmlEncode(item.Heading) + " <br> " + WebUtility.HtmlEncode(item.Item) + " <br>";
                // A null Response gives an empty Respond line; otherwise the text is encoded, so
                // any markup in it shows literally.
                htmlText += "Respond:" + (item.Response == null ? "" : WebUtility.HtmlEncode(item.Response)) + "<br><br>";
                htmlText += "</li>";
                htmlText += "</ul>";
            }
            return htmlText;
        }
        /// <summary>
        /// Builds one request per item, in order, pairing PendingItemId with the raw Response and
        /// keeping nulls; SaveComments sends this list.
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
        /// Clears first, so reloading the same quote does not duplicate rows and no earlier
        /// quote's documents link stays. Each returned item is modified in place before it is added.
        /// </summary>
        public async System.Threading.Tasks.Task GetPendingItems(QuoteModel quoteModel)
        {
            PendingItems.Clear();
            ViewDocuments = false;
            ViewDocumentsUrl = null;

            SaleClient warrantyClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);

            // The quote's Id goes to the API as a string, and the returned items are edited in
            // place below before display.
            var result = await warrantyClient.GetPendingItems(quoteModel.Id.ToString());
            if (result.Count > 0)
            {
                AnyPendingItem = true;
                // For example, three items give "3 Pending Items"; the count is set before any row
                // is added.
                this.ItemCount = string.Format("{0} Pending Items", result.Count);
                // Index numbers the rows from 1 in the order the API returned them.
                int i = 1;
                foreach (var item in result)
                {
                    item.Index = i;
                    i++;
                    // Lower-cases the flag and looks for any y, so Y, yes or YES all take the
                    // group heading with the quote name. Anything without a y, such as N, uses the
                    // item's employee name.
                    if (item.IsGroupItem.ToLower().Contains("y"))
                    {
                        item.Heading = "Pending items for " + quoteModel.Name;
                    }
                    else
                    {
                        item.Heading = "Pending items for " + item.EmployeeName;

                    }
                    // PadLeft(3) right-aligns short text in three characters, and then one space
                    // is prefixed: "7" becomes three spaces followed by 7. Text of three or more
                    // characters gets only the single leading space.
                    item.Item = " " + item.Item.PadLeft(3);

                    // Any item with a non-empty broker share-file URL turns the documents link on.
                    // If several items have one, the last in the list wins, and later items
                    // without a URL do not turn it off.
                    if (!String.IsNullOrEmpty(item.SharefileURLBroker))
                    {
                        ViewDocuments = true;
                        ViewDocumentsUrl = item.SharefileURLBroker;
                    }

                    // Items are added one at a time to the same collection, so the bound list
                    // updates as each one arrives.
                    PendingItems.Add(item);
                }
            }
            else
            {
                // With no items, the list is already empty from the clear above, and the count
                // text switches to the "none" message.
                AnyPendingItem = false;
                this.ItemCount = "No Pending Item(s)";
            }
        }

    }



}
