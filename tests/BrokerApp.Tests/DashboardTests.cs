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
using Plugin.FilePicker;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    public class DashboardTests
    {
        readonly App app;
        readonly DashboardViewModel viewModel = new DashboardViewModel();
        DashboardViewPage dashboard;

        public DashboardTests()
        {
            app = TestPlatform.Start();
            TestPlatform.SignedIn();
        }

        async Task OpenDashboard(string brokers)
        {
            SessionManager.Instance.OrionBrokerIds = brokers;
            dashboard = new DashboardViewPage(viewModel);
            await Ui.Navigation(app).PushAsync(new ContentPage { Title = "Home", Content = dashboard });
            await viewModel.GetDashboardDetails(brokers);
        }

        View Tiles() => ((ViewCell)((ITemplatedItemsView<Cell>)Ui.All<ListView>(dashboard).First()).TemplatedItems[0]).View;

        static QuoteModel Shown(CarouselViewControl carousel) => (QuoteModel)((View)carousel.Content).BindingContext;

        [Fact]
        public Task TilesShowTheBrokersCountsAndRefresh() => TestPlatform.OnMainThread(async () =>
        {
            await OpenDashboard("7002,");

            var texts = HostPlatform.VisibleTexts(Tiles());
            Assert.Equal(new[] { "Underwriting Cases", "1", "Pending Items", "1", "In Jeopardy", "1", "Approved", "0" }, texts.Take(8));
            Assert.Equal(new[] { "Inforce Business", "2", "All Cases", "2" }, texts.Skip(8).Take(4));
            Assert.Contains("$7,700", texts);
            Assert.Equal(new[] { "Service Requests", "1", "Active", "1", "Closed", "0", "Incomplete", "0" }, texts.Skip(texts.IndexOf("Service Requests")));

            viewModel.DashboardItems.Clear();
            viewModel.RefreshDashboardCommand.Execute(null);
            await Ui.Until(() => viewModel.DashboardItems.Count == 1 && !viewModel.IsDashboardRefreshing);
        });

        [Fact]
        public Task UnderwritingCountOpensItsCasesAndTheChipsFilterThem() => TestPlatform.OnMainThread(async () =>
        {
            await OpenDashboard("7001,7002,");
            Ui.TapOn(Tiles(), "jeopardy");
            await Ui.Until(() => viewModel.ShowUnderwritingCases);
            Assert.Equal(new[] { 9003 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));

            var cases = Ui.All<UnderwritingCasesPage>(dashboard).Single();
            Ui.TapOn(cases, "all");
            Assert.Equal(new[] { 9001, 9002, 9003, 9004 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));
            Ui.TapOn(cases, "approved");
            Assert.Equal(new[] { 9001 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));
            Ui.TapOn(cases, "pendingitems");
            Assert.Equal(new[] { 9002, 9003 }, viewModel.UnderwritingCaseCollection.Select(q => q.Id));
            Assert.Equal("2 Pending Items", Shown(Ui.All<CarouselViewControl>(cases).Single()).PICountButtonLable);

            viewModel.GoToDashboard.Execute("All");
            Assert.True(viewModel.ShowDashboard && !viewModel.ShowUnderwritingCases);
        });

        [Fact]
        public Task CaseCardOpensWhatTheCaseOffers() => TestPlatform.OnMainThread(async () =>
        {
            await OpenDashboard("7001,7002,");
            await viewModel.GotoUnderwritingCases("approved");
            var cases = Ui.All<UnderwritingCasesPage>(dashboard).Single();
            var carousel = Ui.All<CarouselViewControl>(cases).Single();
            var buttons = Ui.All<Button>((View)carousel.Content).ToList();

            Ui.Click(buttons.Single(b => b.Text == "Enrolled Employees"));
            await Ui.Until(() => Ui.Top(app) is EnrolledEmployeesPage);
            await app.MainPage.Navigation.PopAsync();
            Ui.Click(buttons.Single(b => b.Text == "Email Underwriter"));
            await Ui.Until(() => Ui.Top(app) is SendEmailView);
            await app.MainPage.Navigation.PopAsync();

            await viewModel.GotoUnderwritingCases("pendingitems");
            Ui.Click(Ui.All<Button>((View)carousel.Content).Single(b => b.Text == "2 Pending Items"));
            await Ui.Until(() => Ui.Top(app) is PendingItemsPage);
        });

        [Fact]
        public Task SubmittedPendingItemResponsesAreStoredAndMailed() => TestPlatform.OnMainThread(async () =>
        {
            var quote = (await new ServiceClients.SaleClient(ConfigurationManager.SaleAPIBaseUrl).GetUnderWriterCases(new BrokerDataReuqestModel { brokerNumber = "7002" })).UnderwritingCases.Single();
            var items = new PendingItemsViewModel { SelectedQuoteModel = quote };
            await Ui.Navigation(app).PushAsync(new PendingItemsPage(items));
            await Ui.Until(() => items.PendingItems.Count == 1);
            items.PendingItems[0].Response = "DE 9C attached to the portal";

            items.SubmitPendingItemsCommand.Execute("Submit");

            await Ui.Until(() => Ui.Top(app).Title == "Start");
            Assert.Equal("DE 9C attached to the portal", (string)StandInServer.Data["PendingItems"].AsArray().Single(p => (string)p["PendingItemId"] == "PI-9003-1")["Comment"]);
            Assert.Contains(StandInServer.Data["Mails"].AsArray(), m => (string)m["Subject"] == "Pending Items Response" && ((string)m["MailBody"]).Contains("DE 9C attached to the portal"));
        });

        [Fact]
        public Task PendingItemDocumentsAreViewedAndAttached() => TestPlatform.OnMainThread(async () =>
        {
            var quote = (await new ServiceClients.SaleClient(ConfigurationManager.SaleAPIBaseUrl).GetUnderWriterCases(new BrokerDataReuqestModel { brokerNumber = "7001" })).PendingItemCases.Single();
            var items = new PendingItemsViewModel { SelectedQuoteModel = quote };
            await Ui.Navigation(app).PushAsync(new PendingItemsPage(items));
            await Ui.Until(() => items.PendingItems.Count == 2);

            items.ViewDocumentsCommand.Execute(null);
            Assert.Equal("http://127.0.0.1:5080/sharefile/upload/jlee", HostPlatform.OpenedUris.Last().ToString());

            items.PendingItems[1].Response = "Waiver attached";
            items.SubmitPendingItemsCommand.Execute("Attach");
            await Ui.Until(() => Ui.Top(app) is UploadUnderwriterFilesPage);
            var upload = (UploadFileViewModel)Ui.Top(app).BindingContext;
            var path = Path.Combine(HostPlatform.DataFolder, "waiver.pdf");
            File.WriteAllText(path, "signed");
            CrossFilePicker.Current.NextFile = path;
            upload.SelectFileCommand.Execute(null);
            await Ui.Until(() => upload.HasFile);
            upload.SubmitCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app).Title == "Start");
            Assert.Contains(StandInServer.Data["UploadedFiles"].AsArray(), u => (string)u["QuoteNumber"] == "Q-9002" && (string)u["Files"][0] == "waiver.pdf");
            Assert.Equal("Waiver attached", (string)StandInServer.Data["PendingItems"].AsArray().Single(p => (string)p["PendingItemId"] == "PI-9002-2")["Comment"]);
        });

        [Fact]
        public Task EnrolledEmployeeCardsOpenAndCloseTheirDetails() => TestPlatform.OnMainThread(async () =>
        {
            var employees = new EnrolledEmployeeViewModel { QuoteId = "9001" };
            await Ui.Navigation(app).PushAsync(new EnrolledEmployeesPage(employees));
            await Ui.Until(() => employees.ShowLable);

            var cards = Ui.All<Views.Template.EnrolledEmployees>(Ui.Top(app)).ToList();
            Assert.Equal(3, cards.Count);
            Assert.Equal("3 Employees", employees.EnrolledEmployeesCount);
            var header = Ui.All<Label>(cards[1]).First();
            Assert.Equal("2. Ben Cho", header.Text);
            var details = Ui.All<StackLayout>(cards[1]).Single(s => s.ClassId == "detailSection");
            Ui.Tap(header);
            Assert.True(details.IsVisible);
            Ui.Tap(header);
            Assert.False(details.IsVisible);
        });

        [Fact]
        public Task InforceChipsFilterTheCasesAndACaseOpensItsPolicyNumbers() => TestPlatform.OnMainThread(async () =>
        {
            await OpenDashboard("7001,7002,");
            Ui.TapOn(Tiles(), "UpComingRenewals");
            await Ui.Until(() => viewModel.ShowInforceBusiness);
            var inforce = await new ServiceClients.SaleClient(ConfigurationManager.SaleAPIBaseUrl).GetInforceQuotes(new BrokerDataReuqestModel { brokerNumber = "7001,7002," });
            Assert.Equal(inforce.UpcomingRenewals.Select(q => q.Id), viewModel.InforceCases.Select(q => q.Id));

            var page = Ui.All<InforceBusinessPage>(dashboard).Single();
            Ui.TapOn(page, "all");
            Assert.Equal(6, viewModel.InforceCases.Count);
            Ui.TapOn(page, "upcomingrenewals");
            Assert.Equal(6, viewModel.InforceCases.Count);

            viewModel.SelectedPosition = 0;
            var carousel = Ui.All<CarouselViewControl>(page).Single();
            Assert.Equal(8001, Shown(carousel).Id);
            Ui.TapOn((View)carousel.Content, "--");
            await Ui.Until(() => Ui.Top(app) is PolicyNumbersPage && !((PolicyNumbersViewModel)Ui.Top(app).BindingContext).IsBusy);
            Assert.Equal(new[] { "P-80011", "P-80012" }, ((PolicyNumbersViewModel)Ui.Top(app).BindingContext).Plan.Select(p => p.PolicyNumber));

            var none = new PolicyNumbersViewModel { QuoteId = "8005" };
            await app.MainPage.Navigation.PushAsync(new PolicyNumbersPage(none));
            await Ui.Until(() => none.NoRecord);
        });

        [Fact]
        public Task ServiceRequestTileOpensTheRequestsOfEligibleBrokersOnly() => TestPlatform.OnMainThread(async () =>
        {
            await OpenDashboard("7001,");
            Ui.TapOn(Tiles(), "Closed");
            await Ui.Until(() => Ui.Top(app) is ServiceRequestsPage);
            Assert.Equal("Closed", ((ServiceRequestViewModel)Ui.Top(app).BindingContext).FilterBy);
            await Ui.Until(() => !viewModel.RequestSent);

            await OpenDashboard("7003,");
            Ui.TapOn(Tiles(), "Active");
            await Task.Delay(300);
            Assert.True(SessionManager.Instance.IsEligibleBroker == false && Ui.Top(app).Title == "Home");
        });
    }
}
