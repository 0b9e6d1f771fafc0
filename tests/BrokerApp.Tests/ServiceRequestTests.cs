/*
 * Exercises service requests end to end. The dashboard tile opens the list filtered by status, and
 * its rows can be cancelled, edited or e-mailed. Request Service leads through the subtype, form,
 * required documents and submit pages. The helpers sign in, navigate and fill each page's view
 * model as its controls would, waiting on Current because every step loads or saves
 * asynchronously. Cases are created and read back through a SaleClient for broker number 7001, and
 * outcomes are checked in StandInServer.Data or in the cases the client returns.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.Components;
using GARVADEX.BrokerApp.Views.Menu;
using GARVADEX.BrokerApp.Views.Template;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>Service requests, signed in as broker@brokers.test, from the dashboard's tiles and the menu.</summary>
    public class ServiceRequestTests
    {
        readonly App app;
        readonly SaleClient sale;

        public ServiceRequestTests()
        {
            app = TestPlatform.Start();
            // The client uses the same base URL as the app, so the cases it creates are the ones
            // the pages list.
            sale = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
        }

        /// <summary>
        /// Case ids are unique in Cases; Single fails if none or more than one match.
        /// </summary>
        static JsonObject StoredCase(int id) => StandInServer.Data["Cases"].AsArray().OfType<JsonObject>().Single(c => (int)c["Id"] == id);

        Page Current => HostPlatform.CurrentPage(app);

        static void ChosenFile(string name)
        {
            // The file holds the text scan, which the upload test later reads back from its uri;
            // NextFile makes the picker return this path the next time it is used.
            var path = Path.Combine(HostPlatform.DataFolder, name);
            File.WriteAllText(path, "scan");
            CrossFilePicker.Current.NextFile = path;
        }

        /// <summary>
        /// Hidden buttons with the same text are skipped, and exactly one visible match must
        /// remain.
        /// </summary>
        static void Click(Page page, string text) => Ui.Click(Ui.All<Button>(page).Single(b => b.Text == text && b.IsVisible));

        /// <summary>Signs in and taps the service request tile of the status.</summary>
        async Task<ServiceRequestsPage> OpenServiceRequests(string status)
        {
            var tabs = await TestPlatform.SignIn(app);
            // Taps the dashboard tile whose text is the status, for example Active or Incomplete.
            Ui.TapOn(TestPlatform.Tiles(tabs), status);
            // Waits until the list page is current and its view model reports HasLoaded, so the
            // rows exist before they are read.
            await Ui.Until(() => Current is ServiceRequestsPage page && ((ServiceRequestViewModel)page.BindingContext).HasLoaded);
            return (ServiceRequestsPage)Current;
        }

        /// <summary>Signs in and opens Request Service from the menu.</summary>
        async Task OpenRequestServiceFromTheMenu()
        {
            await TestPlatform.SignIn(app);
            ((BrokerMenuViewmodel)((BrokerMenu)Ui.Top(app)).Master.BindingContext).RedirectCommand.Execute("requestservice");
            // RedirectCommand with requestservice, run on the menu's master view model, must bring
            // up RequestServicePage.
            await Ui.Until(() => Current is RequestServicePage);
        }

        static ServiceRequestView Row(ServiceRequestsPage page, int id)
        {
            // Rows are the views of the ListView's templated cells. The row returned is the one
            // whose bound Case has the id, and Single fails if none does.
            var cells = ((ITemplatedItemsView<Cell>)Ui.All<ListView>(page).Single()).TemplatedItems;
            return Enumerable.Range(0, cells.Count).Select(i => (ServiceRequestView)((ViewCell)cells[i]).View).Single(v => ((Case)v.BindingContext).Id == id);
        }

        /// <summary>Taps the row's e-mail icon, which mails the case's owner.</summary>
        static void TapEmail(ServiceRequestView row) => Ui.Tap(Ui.All<Image>(row).Single(i => i.GestureRecognizers.Count > 0));

        async Task<Case> CreateIncompleteCase(string title)
        {
            // The case is created through the client as Incomplete, then looked up by its title to
            // learn the id the server assigned.
            await sale.CreateTicket(new Case { BrokerNumber = "7001", Status = "Incomplete", Title = title, AMSubtype = "Add Employee", Email = "alex.kim@accounts.test" });
            return (await sale.GetAllCases("7001")).AllCases.Single(c => c.Title == title);
        }

        /// <summary>On Request Service: an employee change of the subtype for the group found by
        /// the text, with the comment, saved.</summary>
        async Task RequestEmployeeChange(string subtype, string search, string comment)
        {
            Ui.TapOn(Current, "Employee Changes/ Requests");
            await Ui.Until(() => Current is AccountManagementRequestPage);
            // The subtype row is matched on the SubtypeSelection of its bound SubTypeRequest and
            // tapped with its own binding context.
            var row = Ui.All<SubTypeRequest>(Current).Single(r => ((Configuration.Schema.SubTypeRequest)r.BindingContext).SubtypeSelection == subtype);
            Ui.TapOn(row, row.BindingContext);
            await Ui.Until(() => Current is TellUsYourRequestPage);
            var form = (TellUsYourRequestViewModel)Current.BindingContext;
            form.SearchText = search;
            // Suggestions show once the search text matches a group; the first one is taken by
            // selecting it in the page's ListView, as a tap would.
            await Ui.Until(() => form.SuggestionListVisible);
            ((TellUsYourRequestPage)Current).FindByName<ListView>("SuggestionListView").SelectedItem = form.Suggestions[0];
            form.Comment = comment;
            // The button is found by the form's ButtonText, which differs from subtype to subtype.
            Click(Current, form.ButtonText);
        }

        /// <summary>On Required Documents: attaches a file and taps NEXT.</summary>
        async Task AttachAndGoOn(string file)
        {
            await Ui.Until(() => Current is RequiredDocumentsPage);
            var documents = (RequiredDocumentViewModel)Current.BindingContext;
            ChosenFile(file);
            Click(Current, "Attach the File(s)");
            // HasFile must turn true after the upload before NEXT can move on to
            // SubmitRequestPage.
            await Ui.Until(() => documents.HasFile);
            Click(Current, "NEXT");
            await Ui.Until(() => Current is SubmitRequestPage);
        }

        /// <summary>On Submit Your Request: enters the addresses and taps Submit.</summary>
        void SubmitWith(string replyTo)
        {
            ((SubmitRequestViewModel)Current.BindingContext).ReplyTo = replyTo;
            Click(Current, "Submit");
        }

        [Fact]
        public Task StatusChipsFilterTheBrokersCases() => TestPlatform.OnMainThread(async () =>
        {
            var page = await OpenServiceRequests("Active");
            var viewModel = (ServiceRequestViewModel)page.BindingContext;
            // ActiveFilter holds lowercase statuses, so each status is lowered before it is
            // checked.
            Assert.All(viewModel.ServiceRequests, c => Assert.Contains(c.Status.ToLower(), ConfigurationManager.ActiveFilter));
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 2);

            // Tapping Closed adds to the filters: case 2 from Active stays, alongside closed case
            // 4.
            Ui.TapOn(page, "Closed");
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 4);
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 2);

            Ui.TapOn(page, "Incomplete");
            Assert.Contains(viewModel.ServiceRequests, c => c.Status == "Incomplete");

            // All shows every case except incomplete ones. Tapping Closed after it replaces the
            // filters with Closed alone.
            Ui.TapOn(page, "All");
            Assert.DoesNotContain(viewModel.ServiceRequests, c => c.Status == "Incomplete");
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 4);
            Assert.False(viewModel.NoCase);
            Ui.TapOn(page, "Closed");
            Assert.Equal(new[] { "Closed" }, viewModel.FilterTypes.Select(f => f.Filter));
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 4);
            Assert.All(viewModel.ServiceRequests, c => Assert.Contains(c.Status.ToLower(), ConfigurationManager.ClosedFilter));
            // A new Case with no status gets the color #44525E.
            Assert.Equal(Color.FromHex("#44525E"), new Case().StatusColor);

            Click(page, "Request Service");
            await Ui.Until(() => Current is RequestServicePage);
        });

        [Fact]
        public Task CancellingAnIncompleteRequestStoresItAsAbandoned() => TestPlatform.OnMainThread(async () =>
        {
            var request = await CreateIncompleteCase("Cancel me");
            var page = await OpenServiceRequests("Incomplete");
            // Answers yes to the confirm alert that the cancel button raises.
            HostPlatform.AlertAnswers.Enqueue(true);

            // In a row the first button cancels the case and the last edits it.
            Ui.Click(Ui.All<Button>(Row(page, request.Id)).First());

            // Cancelling keeps the case and its title but stores it as Abandoned, and the app then
            // returns to the tabs page.
            await Ui.Until(() => (string)StoredCase(request.Id)["Status"] == "Abandoned");
            Assert.Equal("Cancel me", (string)StoredCase(request.Id)["Title"]);
            await Ui.Until(() => Current is TabsPage);
            TestPlatform.SignedInOn<TabsPage>(app);
        });

        [Fact]
        public Task EditingAnIncompleteRequestUploadsTheFilesAndSubmitsIt() => TestPlatform.OnMainThread(async () =>
        {
            var request = await CreateIncompleteCase("Complete me");
            var page = await OpenServiceRequests("Incomplete");

            Ui.Click(Ui.All<Button>(Row(page, request.Id)).Last());
            await Ui.Until(() => Current is RequiredDocumentsPage);
            // NotEditRequest is false when the documents page is reached from an existing case.
            Assert.False(((RequiredDocumentViewModel)Current.BindingContext).NotEditRequest);
            await AttachAndGoOn("new-hire-form.pdf");
            SubmitWith("dana@brokers.test");

            // Submitting the edited case moves it to New and stores its files as JSON text in
            // Files.
            await Ui.Until(() => (string)StoredCase(request.Id)["Status"] == "New");
            var files = JsonConvert.DeserializeObject<RequestFiles>((string)StoredCase(request.Id)["Files"]);
            Assert.Equal("new-hire-form.pdf", files.files.Single().fileName);
            // The upload's uri must serve the text that ChosenFile wrote.
            Assert.Equal("scan", await new HttpClient().GetStringAsync(files.files[0].fileUri));
            await Ui.Until(() => Current == page && !((ServiceRequestViewModel)page.BindingContext).IsBusy);
            TestPlatform.SignedInOn<ServiceRequestsPage>(app);
            // Back on the list, the submitted case no longer shows under the Incomplete filter.
            Assert.DoesNotContain(((ServiceRequestViewModel)page.BindingContext).ServiceRequests, c => c.Id == request.Id);
        });

        [Fact]
        public Task RequestWithoutADocumentIsCreatedForTheChosenQuote() => TestPlatform.OnMainThread(async () =>
        {
            await OpenRequestServiceFromTheMenu();

            // The address change needs no document, so the form submits at once and the app goes
            // back to the tabs page.
            await RequestEmployeeChange("Address Change", "harb", "Chris Park moved");

            await Ui.Until(() => Current is TabsPage);
            TestPlatform.SignedInOn<TabsPage>(app);
            var created = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Description == "Chris Park moved");
            // The title joins the picked group's name and the subtype's description with a dash,
            // and QuoteId 9002 comes from the suggestion picked for harb.
            Assert.Equal(("New", 9002, "Address Change", "harbor dental - Change an employee's address"), (created.Status, created.QuoteId.Value, created.AMSubtype, created.Title));
            // The comment text must not appear in any recorded analytics event.
            Assert.DoesNotContain(Microsoft.AppCenter.Analytics.Analytics.Events, e => e.Contains("Chris Park moved"));
        });

        [Fact]
        public Task ComplianceRowOpensTheFormForItsTopic() => TestPlatform.OnMainThread(async () =>
        {
            await OpenRequestServiceFromTheMenu();

            Ui.TapOn(Current, "ERISA");

            await Ui.Until(() => Current is TellUsYourRequestPage);
            var viewModel = (TellUsYourRequestViewModel)Current.BindingContext;
            // The compliance topic's form is titled with the broker's name and the topic, submits
            // at once and shows the comment box.
            Assert.Equal(("Dana Reyes - ERISA", "Submit", true), (viewModel.RequestTitle, viewModel.ButtonText, viewModel.DisplayCommentBox));
        });

        [Fact]
        public Task RequestNeedingADocumentIsSubmittedNowWithItsFiles() => TestPlatform.OnMainThread(async () =>
        {
            await OpenRequestServiceFromTheMenu();
            await RequestEmployeeChange("Terminate Employee", "sunrise", "One leaver");
            await AttachAndGoOn("termination.pdf");
            // On this path the instructions line that starts with Please must not include the
            // account management address.
            Assert.DoesNotContain(ConfigurationManager.AccountManagementEmail, HostPlatform.VisibleTexts(Current).Single(t => t.StartsWith("Please")));

            SubmitWith("dana@brokers.test, hr@sunrise.test");

            await Ui.Until(() => Current is TabsPage);
            TestPlatform.SignedInOn<TabsPage>(app);
            var created = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Description == "One leaver");
            // Reply addresses typed with a comma and a space are stored joined by a semicolon with
            // no space.
            Assert.Equal(("New", "dana@brokers.test;hr@sunrise.test", "Terminate Employee"), (created.Status, created.AmReplyto, created.AMSubtype));
            Assert.Contains("termination.pdf", created.Files);
        });

        [Fact]
        public Task RequestNeedingADocumentIsSubmittedLaterWithValidReplyAddresses() => TestPlatform.OnMainThread(async () =>
        {
            var page = await OpenServiceRequests("Incomplete");
            Click(page, "Request Service");
            await Ui.Until(() => Current is RequestServicePage);
            await RequestEmployeeChange("Add Employee", "sunrise", "Two new hires");
            await Ui.Until(() => Current is RequiredDocumentsPage);
            // Submit Later Via Email skips attaching, and the case is then saved as Incomplete.
            Click(Current, "Submit Later Via Email");
            await Ui.Until(() => Current is SubmitRequestPage);
            var submit = (SubmitRequestViewModel)Current.BindingContext;
            Assert.Contains(submit.SubmitLaterText, HostPlatform.VisibleTexts(Current));

            // An empty reply-to gives the first message. A list whose second address, hr@sunrise,
            // is not valid gives the second message, and both messages come back synchronously.
            submit.SubmitCommand.Execute(null);
            Assert.Equal((true, "Please enter an email address"), (submit.IsInValidReplyTo, submit.ErrorMessage));
            submit.ReplyTo = "dana@brokers.test; hr@sunrise";
            submit.SubmitCommand.Execute(null);
            Assert.Equal((true, "Please enter a valid email address"), (submit.IsInValidReplyTo, submit.ErrorMessage));
            SubmitWith("dana@brokers.test; hr@sunrise.test");
            Assert.False(submit.IsInValidReplyTo);

            // The flow returns to the list page it started from, which must then show the new
            // case.
            await Ui.Until(() => Current == page && ((ServiceRequestViewModel)page.BindingContext).ServiceRequests.Any(c => c.Description == "Two new hires"));
            TestPlatform.SignedInOn<ServiceRequestsPage>(app);
            var created = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Description == "Two new hires");
            Assert.Equal(("Incomplete", "dana@brokers.test;hr@sunrise.test", 9001), (created.Status, created.AmReplyto, created.QuoteId.Value));
        });

        [Fact]
        public Task CaseOwnerIsEmailedWithAndWithoutFiles() => TestPlatform.OnMainThread(async () =>
        {
            var page = await OpenServiceRequests("Active");
            // Case 2 is owned by the account whose address the mail must go to.
            TapEmail(Row(page, 2));
            await Ui.Until(() => Current is EmailSupportPage);
            var email = (EmailSupportViewModel)Current.BindingContext;
            email.Message = "Any news?";
            email.SendEmailCommand.Execute(null);
            await Ui.Until(() => StandInServer.Data["Mails"].AsArray().Any(m => (string)m["MailBody"] == "Any news?"));
            var mail = StandInServer.Data["Mails"].AsArray().Last();
            Assert.Equal("alex.kim@accounts.test", (string)mail["ToEmail"]);
            // The subject must start with CS-00002 for case 2.
            Assert.StartsWith("CS-00002", (string)mail["Subject"]);
            await Ui.Until(() => Current == page);
            TestPlatform.SignedInOn<ServiceRequestsPage>(app);

            TapEmail(Row(page, 2));
            await Ui.Until(() => Current is EmailSupportPage);
            email = (EmailSupportViewModel)Current.BindingContext;
            email.Message = "Files for you";
            // Attaching files leads to the document page; after the upload, AttacheDocumentCommand
            // sends the mail with the file name in the body and returns to the list.
            email.AttachFilesCommand.Execute(null);
            await Ui.Until(() => Current is EmailSupportDocumentPage);
            var withFiles = (EmailSupportDocViewModel)Current.BindingContext;
            ChosenFile("roster.xlsx");
            withFiles.SelectAndUploadFileCommand.Execute(null);
            await Ui.Until(() => withFiles.HasFile);
            withFiles.AttacheDocumentCommand.Execute(null);

            await Ui.Until(() => Current == page);
            TestPlatform.SignedInOn<ServiceRequestsPage>(app);
            Assert.Contains(StandInServer.Data["Mails"].AsArray(), m => ((string)m["MailBody"]).StartsWith("Files for you") && ((string)m["MailBody"]).Contains("roster.xlsx"));
        });

        [Fact]
        public Task OwnerWithAShareFolderGetsTheFolderLink() => TestPlatform.OnMainThread(async () =>
        {
            // OwnerId am gives the case an owner with a share folder, so attaching files opens the
            // folder's upload page in the browser instead of the document page.
            await sale.CreateTicket(new Case { BrokerNumber = "7001", Status = "New", Title = "Owner with a folder", Email = "accountmanagement@brokerapp.test", OwnerId = "am" });
            var request = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Title == "Owner with a folder");
            var page = await OpenServiceRequests("Active");
            TapEmail(Row(page, request.Id));
            await Ui.Until(() => Current is EmailSupportPage);
            var email = (EmailSupportViewModel)Current.BindingContext;
            email.Message = "See folder";

            email.AttachFilesCommand.Execute(null);

            await Ui.Until(() => Current is InAppBrowserCode);
            Assert.Equal("http://127.0.0.1:5080/sharefile/upload/am", ((BrowserViewModel)Current.BindingContext).BrowserSource);
            // WebPages maps each WebView to what it shows; the wait ends once the loaded HTML
            // names the folder of am.
            await Ui.Until(() => HostPlatform.WebPages.TryGetValue(Ui.All<WebView>(Current).Single(), out var shown) && shown.Html.Contains("Share folder of am"));
        });

        [Fact]
        public Task OtherRequestIsEmailedToAccountManagement() => TestPlatform.OnMainThread(async () =>
        {
            await OpenRequestServiceFromTheMenu();
            // Tapping other opens the page that lists the account management address, and tapping
            // that address opens the e-mail form.
            Ui.TapOn(Current, "other");
            await Ui.Until(() => Current is RequestOtherServicePage);
            Ui.TapOn(Current, "accountmanagement@broker.example");
            await Ui.Until(() => Current is EmailSupportPage);
            var email = (EmailSupportViewModel)Current.BindingContext;
            email.Message = "Please call me";

            email.SendEmailCommand.Execute(null);

            // Sending returns to RequestServicePage, and the session user is still 101.
            await Ui.Until(() => Current is RequestServicePage);
            Assert.Equal(101, SessionManager.Instance.UserId);
            // The mail goes to ConfigurationManager.AccountManagementEmail with the typed text as
            // its body.
            Assert.Contains(StandInServer.Data["Mails"].AsArray(), m => (string)m["MailBody"] == "Please call me" && (string)m["ToEmail"] == ConfigurationManager.AccountManagementEmail);
        });
    }
}
