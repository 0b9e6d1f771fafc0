/*
 * Drives the dashboard tab of the signed-in app through xUnit facts, each run on the main thread
 * by TestPlatform.OnMainThread. Each fact signs in, taps tiles, chips or card buttons, and then
 * checks the view model, the pages on the navigation stack and what StandInServer.Data recorded.
 * SignIn must run before any helper that reads tabs or viewModel, because those fields are set
 * only there. TapTile waits on RequestSent and IsBusy, so assertions see the loaded cases and not
 * a request in flight. Mail returns the latest recorded mail with a subject, so a later send with
 * the same subject hides an earlier one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.Components;
using Plugin.FilePicker;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The home tab after sign-in: its tiles and the cases they open.</summary>
    public class DashboardTests
    {
        /// <summary>
        /// These fields are shared by the steps of one fact. tabs and viewModel stay null until
        /// SignIn has run.
        /// </summary>
        App app;
        TabsPage tabs;
        DashboardViewModel viewModel;

        public DashboardTests()
        {
            // xUnit creates a new instance for every fact, so each test starts with its own app.
            app = TestPlatform.Start();
        }

        /// <summary>
        /// Read again on every access, so it follows each push and pop instead of keeping the page
        /// seen first.
        /// </summary>
        Page Current => HostPlatform.CurrentPage(app);

        /// <summary>
        /// Most facts use these default credentials. The agent account gives other tile counts and
        /// other eligibility, as the first and last facts show.
        /// </summary>
        async Task SignIn(string user = "broker@brokers.test", string password = "Broker#2026")
        {
            tabs = await TestPlatform.SignIn(app, user, password);
            // The dashboard view model is the binding context of TabsPage, and later assertions
            // read its state directly.
            viewModel = (DashboardViewModel)tabs.BindingContext;
        }

        /// <summary>Taps the tile and waits until its cases are shown and the tiles take taps again.</summary>
        async Task TapTile(string parameter)
        {
            // The second wait below relies on RequestSent turning true because of this tap. If it
            // were still true from an earlier tile, that wait would pass at once, before the new
            // cases load. Waiting for false first rules that out.
            await Ui.Until(() => !viewModel.RequestSent);
            Ui.TapOn(TestPlatform.Tiles(tabs), parameter);
            await Ui.Until(() => viewModel.RequestSent && !viewModel.IsBusy);
        }

        /// <summary>
        /// Single throws unless exactly one cases page is in the tab tree, so each use also checks
        /// that.
        /// </summary>
        UnderwritingCasesPage Cases => Ui.All<UnderwritingCasesPage>(tabs).Single();

        static CarouselViewControl Carousel(Element page) => Ui.All<CarouselViewControl>(page).Single();

        /// <summary>
        /// The card on display is the carousel's Content view, and its binding context is the quote
        /// it shows.
        /// </summary>
        static QuoteModel Shown(CarouselViewControl carousel) => (QuoteModel)((View)carousel.Content).BindingContext;

        /// <summary>
        /// Gives null while no mail with the subject has been recorded, which is the condition the
        /// Until polls below keep testing for.
        /// </summary>
        static JsonObject Mail(string subject) => StandInServer.Data["Mails"].AsArray().OfType<JsonObject>().LastOrDefault(m => (string)m["Subject"] == subject);

        [Fact]
        public Task TilesShowTheBrokersCountsAndRefresh() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn("agent@brokers.test", "Agent#2026");

            var texts = HostPlatform.VisibleTexts(TestPlatform.Tiles(tabs));
            // Tiles read as title and count pairs in order. The first eight texts are the
            // underwriting tile, and the next four are the inforce tile.
            Assert.Equal(new[] { "Underwriting Cases", "1", "Pending Items", "0", "In Jeopardy", "0", "Approved", "1" }, texts.Take(8));
            Assert.Equal(new[] { "Inforce Business", "1", "All Cases", "1" }, texts.Skip(8).Take(4));
            Assert.Contains("$2,900", texts);
            // Skipping to the index of "Service Requests" checks that these four pairs are the
            // last texts on the tiles.
            Assert.Equal(new[] { "Service Requests", "0", "Active", "0", "Closed", "0", "Incomplete", "1" }, texts.Skip(texts.IndexOf("Service Requests")));

            // The items are cleared first, so the wait can only pass once the refresh command has
            // reloaded them (one item for this broker) and IsDashboardRefreshing has gone back to
            // false.
            viewModel.DashboardItems.Clear();
            viewModel.RefreshDashboardCommand.Execute(null);
            await Ui.Until(() => viewModel.DashboardItems.Count == 1 && !viewModel.IsDashboardRefreshing);
        });

        [Fact]
        public Task UnderwritingCountOpensItsCasesAndTheChipsFilterThem() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            // The jeopardy count opens the underwriting cases filtered to case 9003. The chip taps
            // that follow refilter the same collection with no wait between tap and assertion.
            await TapTile("jeopardy");
            Assert.True(viewModel.ShowUnderwritingCases);
            Assert.Equal(new[] { 9003 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));

            Ui.TapOn(Cases, "all");
            Assert.Equal(new[] { 9001, 9002, 9003, 9004 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));
            Ui.TapOn(Cases, "approved");
            Assert.Equal(new[] { 9001 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));
            Ui.TapOn(Cases, "pendingitems");
            Assert.Equal(new[] { 9002, 9003 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));
            // The card shown first under the pending-items filter is case 9002. It has two pending
            // items, and the later facts click on that label.
            Assert.Equal("2 Pending Items", Shown(Carousel(Cases)).PICountButtonLable);

            // GoToDashboard hides the cases and shows the tiles again.
            viewModel.GoToDashboard.Execute("All");
            Assert.True(viewModel.ShowDashboard && !viewModel.ShowUnderwritingCases);
        });

        [Fact]
        public Task CaseCardOpensWhatTheCaseOffers() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            await TapTile("approved");
            // The buttons are collected once from the card on display and reused after the
            // navigation round trip below.
            var buttons = Ui.All<Button>((View)Carousel(Cases).Content).ToList();

            Ui.Click(buttons.Single(b => b.Text == "Email Underwriter"));
            await Ui.Until(() => Current is SendEmailView);
            var mail = (SendPendingItemEmailViewModel)Current.BindingContext;
            mail.MailBody = "Any news on the approval?";
            // While DashboardApi is down the send fails. The fact then expects an error alert, and
            // the email page stays current instead of closing.
            await TestPlatform.WithServerDown("DashboardApi", async () =>
            {
                mail.SendEmailCommand.Execute(null);
                await Ui.Until(() => HostPlatform.Alerts.Last().Contains("An Error occured while sending email"));
            });
            Assert.IsType<SendEmailView>(Current);
            // Popping back to the tabs lets the same card open the enrolled employees page next.
            await tabs.Navigation.PopAsync();
            Ui.Click(buttons.Single(b => b.Text == "Enrolled Employees"));
            await Ui.Until(() => Current is EnrolledEmployeesPage && ((EnrolledEmployeeViewModel)Current.BindingContext).ShowLable);

            var employees = Current;
            // Pushing and popping a blank page makes the employees page reappear. The wait on
            // IsBusy lets any load started by that finish before the cards and counts are read.
            await employees.Navigation.PushAsync(new ContentPage());
            await employees.Navigation.PopAsync();
            await Ui.Until(() => !((EnrolledEmployeeViewModel)employees.BindingContext).IsBusy);
            var cards = Ui.All<Views.Template.EnrolledEmployees>(Current).ToList();
            Assert.Equal(3, cards.Count);
            Assert.Equal(3, ((EnrolledEmployeeViewModel)Current.BindingContext).EnrolledEmployees.Count);
            Assert.Equal("3 Employees", ((EnrolledEmployeeViewModel)Current.BindingContext).EnrolledEmployeesCount);
            // The first label of a card is its header, numbered from one, so the second card reads
            // "2.".
            var header = Ui.All<Label>(cards[1]).First();
            Assert.Equal("2. Ben Cho", header.Text);
            // The details section is found by its ClassId. Each tap on the header toggles whether
            // it is visible, shown and then hidden.
            var details = Ui.All<StackLayout>(cards[1]).Single(s => s.ClassId == "detailSection");
            Ui.Tap(header);
            Assert.True(details.IsVisible);
            Ui.Tap(header);
            Assert.False(details.IsVisible);
        });

        [Fact]
        public Task SubmittedPendingItemResponsesAreStoredAndMailed() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            await TapTile("pendingitems");
            // Position 1 moves the carousel to the second pending case, 9003, whose button reads
            // one pending item.
            Carousel(Cases).Position = 1;
            Ui.Click(Ui.All<Button>((View)Carousel(Cases).Content).Single(b => b.Text == "1 Pending Items"));
            await Ui.Until(() => Current is PendingItemsPage && ((PendingItemsViewModel)Current.BindingContext).PendingItems.Count == 1);
            var items = (PendingItemsViewModel)Current.BindingContext;
            items.PendingItems[0].Response = "DE 9C attached to the portal";

            // "Submit" saves the responses straight away. The next fact passes "Attach", which
            // opens the upload page first.
            items.SubmitPendingItemsCommand.Execute("Submit");

            await Ui.Until(() => Current is TabsPage);
            Assert.True(viewModel.ShowUnderwritingCases);
            // The response is stored as the Comment of the matching pending item in the server
            // data.
            Assert.Equal("DE 9C attached to the portal", (string)StandInServer.Data["PendingItems"].AsArray().Single(p => (string)p["PendingItemId"] == "PI-9003-1")["Comment"]);
            // The mail is polled for instead of asserted at once, since the test only expects it
            // some time after the tabs come back.
            await Ui.Until(() => Mail("Pending Items Response") != null && ((string)Mail("Pending Items Response")["MailBody"]).Contains("DE 9C attached to the portal"));
            // The mail body is HTML, so the label and the date are separated by &nbsp; entities.
            Assert.Contains("Requested Effective Date:&nbsp;&nbsp;February 1, 2027", (string)Mail("Pending Items Response")["MailBody"]);
        });

        [Fact]
        public Task PendingItemDocumentsAreViewedAndAttached() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            await TapTile("pendingitems");
            Ui.Click(Ui.All<Button>((View)Carousel(Cases).Content).Single(b => b.Text == "2 Pending Items"));
            await Ui.Until(() => Current is PendingItemsPage && ((PendingItemsViewModel)Current.BindingContext).PendingItems.Count == 2);
            var items = (PendingItemsViewModel)Current.BindingContext;

            items.ViewDocumentsCommand.Execute(null);
            // ViewDocumentsCommand opens a URI through HostPlatform, which records it in
            // OpenedUris.
            Assert.Equal("http://127.0.0.1:5080/sharefile/upload/jlee", HostPlatform.OpenedUris.Last().ToString());
            // Case 9001 has no pending items, so loading it clears AnyPendingItem and
            // ViewDocuments. Reloading the selected quote then brings back the two items before a
            // response is set.
            await items.GetPendingItems(new QuoteModel { Id = 9001 });
            Assert.False(items.AnyPendingItem || items.ViewDocuments);
            await items.GetPendingItems(items.SelectedQuoteModel);

            items.PendingItems[1].Response = "Waiver attached";
            // "Attach" pushes the upload page instead of saving at once.
            items.SubmitPendingItemsCommand.Execute("Attach");
            await Ui.Until(() => Current is UploadUnderwriterFilesPage);
            var upload = (UploadFileViewModel)Current.BindingContext;
            var path = Path.Combine(HostPlatform.DataFolder, "waiver.pdf");
            File.WriteAllText(path, "signed");
            // NextFile sets the path that the next pick returns, so the file is written before
            // SelectFileCommand runs.
            CrossFilePicker.Current.NextFile = path;
            upload.SelectFileCommand.Execute(null);
            await Ui.Until(() => upload.HasFile);
            upload.SubmitCommand.Execute(null);

            await Ui.Until(() => Current is TabsPage);
            // After the upload the stack holds only the tabs page, so every pushed page has been
            // popped.
            Assert.Equal(new Page[] { tabs }, tabs.Navigation.NavigationStack);
            Assert.True(viewModel.ShowUnderwritingCases);
            TestPlatform.SignedInOn<TabsPage>(app);
            // The upload is recorded with the quote number and the bare file name, not the full
            // path.
            Assert.Contains(StandInServer.Data["UploadedFiles"].AsArray(), u => (string)u["QuoteNumber"] == "Q-9002" && (string)u["Files"][0] == "waiver.pdf");
            Assert.Equal("Waiver attached", (string)StandInServer.Data["PendingItems"].AsArray().Single(p => (string)p["PendingItemId"] == "PI-9002-2")["Comment"]);
            await Ui.Until(() => Mail("Pending Items Response") != null && ((string)Mail("Pending Items Response")["MailBody"]).Contains("Waiver attached"));
            // The response mail is sent from the signed-in broker's address.
            Assert.Equal("broker@brokers.test", (string)Mail("Pending Items Response")["fromEmail"]);
            Assert.Contains("February 1, 2027", (string)Mail("Pending Items Response")["MailBody"]);

            // No pending item has this id, so SaveComments returns false and no mail carries its
            // response.
            var unknownItem = new List<PendingItemModel> { new PendingItemModel { PendingItemId = "PI-none", Response = "Lost reply" } };
            Assert.False(await new PendingItemsResponseViewModel().SaveComments(unknownItem, items.SelectedQuoteModel));
            Assert.DoesNotContain(StandInServer.Data["Mails"].AsArray(), m => ((string)m["MailBody"]).Contains("Lost reply"));
        });

        [Fact]
        public Task InforceChipsFilterTheCasesAndACaseOpensItsPolicyNumbers() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            await TapTile("UpComingRenewals");
            Assert.True(viewModel.ShowInforceBusiness);
            // The broker numbers are passed as one comma-joined string with a trailing comma. The
            // same data fetched through SaleClient becomes the expected list for each chip.
            var inforce = await new ServiceClients.SaleClient(ConfigurationManager.SaleAPIBaseUrl).GetInforceQuotes(new BrokerDataReuqestModel { brokerNumber = "7001,7002," });
            Assert.Equal(inforce.UpcomingRenewals.Select(q => q.Id), viewModel.InforceCases.Select(q => q.Id));

            var page = Ui.All<InforceBusinessPage>(tabs).Single();
            Ui.TapOn(page, "all");
            Assert.Equal(inforce.AllCases.Select(q => q.Id), viewModel.InforceCases.Select(q => q.Id));
            Ui.TapOn(page, "upcomingrenewals");
            // Switching back from the all-cases chip restores the six upcoming renewals.
            Assert.Equal(6, viewModel.InforceCases.Count);

            // Resetting the position makes the carousel show the first renewal, case 8001.
            viewModel.SelectedPosition = 0;
            // A QuoteModel left at its defaults formats all four coverages as No.
            Assert.Equal("Medical: No, Dental: No, Vision: No, Other: No", new QuoteModel().HasMedicalFormatted);
            var carousel = Carousel(page);
            Assert.Equal(8001, Shown(carousel).Id);
            var card = HostPlatform.VisibleTexts((View)carousel.Content);
            // The card shows the renewal effective date in MM/dd/yyyy form.
            Assert.Contains(inforce.AllCases.Single(q => q.Id == 8001).RenewalEffectiveDate.Value.ToString("MM/dd/yyyy"), card);
            Assert.Contains("Approved", card);
            // Tapping the "--" text on the card opens the policy numbers page. The wait lasts
            // until its plans have loaded.
            Ui.TapOn((View)carousel.Content, "--");
            await Ui.Until(() => Current is PolicyNumbersPage && !((PolicyNumbersViewModel)Current.BindingContext).IsBusy);
            Assert.Equal(new[] { "P-80011", "P-80012" }, ((PolicyNumbersViewModel)Current.BindingContext).Plan.Select(p => p.PolicyNumber));
        });

        [Fact]
        public Task SwipingInforceCardsMarksNoUnderwritingCaseSeen() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            await TapTile("all");
            var before = viewModel.UnderwritingCaseCollection.Select(q => q.IsNewCase).ToList();
            // At least one case after the first is still marked new, so a swipe that cleared the
            // flag would change the list compared below.
            Assert.Contains(true, before.Skip(1));
            viewModel.GoToDashboard.Execute("All");
            await TapTile("AllCases");

            var inforce = Carousel(Ui.All<InforceBusinessPage>(tabs).Single());
            // Moving the inforce carousel through positions 1 to 3 must leave every underwriting
            // IsNewCase flag as it was.
            for (var position = 1; position < 4; position++)
            {
                inforce.Position = position;
            }

            Assert.Equal(before, viewModel.UnderwritingCaseCollection.Select(q => q.IsNewCase));
        });

        [Fact]
        public Task ServiceRequestTileOpensTheRequestsOfEligibleBrokersOnly() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            // Tapping the Closed count opens ServiceRequestsPage with its filter set to that name.
            Ui.TapOn(TestPlatform.Tiles(tabs), "Closed");
            await Ui.Until(() => Current is ServiceRequestsPage);
            Assert.Equal("Closed", ((ServiceRequestViewModel)Current.BindingContext).FilterBy);

            // A fresh app is started so the agent account signs in without the broker's session.
            app = TestPlatform.Start();
            await SignIn("agent@brokers.test", "Agent#2026");
            Ui.TapOn(TestPlatform.Tiles(tabs), "Active");
            await Ui.Until(() => viewModel.RequestSent);
            // The fixed delay gives any navigation time to happen. Staying on the tabs with
            // IsEligibleBroker false shows that an ineligible broker gets no requests page.
            await Task.Delay(300);
            Assert.True(SessionManager.Instance.IsEligibleBroker == false && Current == tabs);
        });
    }
}
