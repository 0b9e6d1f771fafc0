using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Models.Request;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.ServiceClients;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The service clients against the server stand-in.</summary>
    public class ServiceClientTests
    {
        readonly SaleClient sale;

        public ServiceClientTests()
        {
            TestPlatform.Start();
            sale = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
        }

        static IEnumerable<JsonObject> Stored(string name) => StandInServer.Data[name].AsArray().OfType<JsonObject>();

        [Fact]
        public Task DashboardCountsMatchTheBrokersData() => TestPlatform.OnMainThread(async () =>
        {
            var detail = await sale.GetDashboardDetail("7002,");

            Assert.Equal((1, 1, 0, 1), (detail.UnderwriterCases.UnderwritingCases.Total, detail.UnderwriterCases.PendingItemCases.Total,
                detail.UnderwriterCases.ApprovedCases.Total, detail.UnderwriterCases.JeopardyCases.Total));
            Assert.Equal("9003", detail.UnderwriterCases.JeopardyCases.QuoteIds);
            Assert.Equal(2, detail.InforcePolicies.AllCases.Total);
            Assert.Equal(1800m + 5900m, detail.InforcePremiumAsOf);
            Assert.Equal(1800m + 5900m, await sale.GetInforcePremium("7002,"));
            Assert.Equal((1, 0, 0), (detail.Cases.ActiveCases.Total, detail.Cases.ClosedCases.Total, detail.Cases.IncompleteCases.Total));
        });

        [Fact]
        public Task UnderwritingCasesAreSortedIntoTheirStatuses() => TestPlatform.OnMainThread(async () =>
        {
            var cases = await sale.GetUnderWriterCases(new BrokerDataReuqestModel { brokerNumber = "7001,7002," });

            Assert.Equal(new[] { 9001, 9002, 9003, 9004 }, cases.UnderwritingCases.Select(q => q.Id));
            Assert.Equal(new[] { 9001 }, cases.ApprovedCases.Select(q => q.Id));
            Assert.Equal(new[] { 9003 }, cases.JeopardyCases.Select(q => q.Id));
            Assert.Equal(new[] { 9002, 9003 }, cases.PendingItemCases.Select(q => q.Id));
        });

        [Fact]
        public Task UpcomingRenewalsAreTheInforceQuotesRenewingWithinNinetyDays() => TestPlatform.OnMainThread(async () =>
        {
            var inforce = await sale.GetInforceQuotes(new BrokerDataReuqestModel { brokerNumber = "7001,7002," });

            Assert.Equal(6, inforce.AllCases.Count);
            Assert.NotEmpty(inforce.UpcomingRenewals);
            Assert.All(inforce.AllCases, q => Assert.Equal(
                q.RenewalEffectiveDate <= DateTime.Today.AddDays(90),
                inforce.UpcomingRenewals.Any(u => u.Id == q.Id)));
        });

        [Fact]
        public Task CreatedTicketIsListedAndAnUpdateChangesIt() => TestPlatform.OnMainThread(async () =>
        {
            Assert.True(await sale.CreateTicket(new Case { BrokerNumber = "7001", Status = "Incomplete", Title = "Add a new hire", AMSubtype = "Add Employee" }));
            var created = (await sale.GetAllCases("7001,")).AllCases.Single(c => c.Title == "Add a new hire" && c.Status == "Incomplete" && c.IsNewCase);

            created.Status = "Abandoned";
            Assert.True(await sale.CreateTicket(created));

            var listed = (await sale.GetAllCases("7001,")).AllCases.Single(c => c.Id == created.Id);
            Assert.Equal(("Abandoned", created.CaseNumber), (listed.Status, listed.CaseNumber));
        });

        [Fact]
        public Task PendingItemCommentsAreStoredOnTheirItems() => TestPlatform.OnMainThread(async () =>
        {
            var items = await sale.GetPendingItems("9002");
            Assert.Equal(2, items.Count);

            await sale.SavePendingItemComments(new List<PendingItemCommentRequest> { new PendingItemCommentRequest { Id = 1, PendingItemId = items[0].PendingItemId, CommentText = "Application attached" } });

            var after = await sale.GetPendingItems("9002");
            Assert.Equal("Application attached", after[0].Comment);
            Assert.NotNull(after[0].CommentDate);
            Assert.Equal(items[1].Comment, after[1].Comment);
        });

        [Fact]
        public Task QuoteDetailsComeForTheQuoteAsked() => TestPlatform.OnMainThread(async () =>
        {
            Assert.Equal(3, (await sale.GetEnrolledEmployees("9001")).EmployeeCount);
            Assert.Equal(new[] { "P-80011", "P-80012" }, (await sale.GetPlansByPolicyNumbers("8001")).Select(p => p.PolicyNumber));
            Assert.Empty(await sale.GetPlansByPolicyNumbers("8005"));
            Assert.Equal("uw.lee@underwriting.test", (await sale.GetShareFiles()).Single().UnderwriterEmail);
            Assert.True(await sale.IsEligibleBroker("7001,7002,"));
            Assert.False(await sale.IsEligibleBroker("7003,"));
        });

        [Fact]
        public Task SavedBrokerProfileIsReturnedOnTheNextRead() => TestPlatform.OnMainThread(async () =>
        {
            Assert.Equal("7003", (await sale.GetBrokerAccountDetails("102")).BrokerNumber);

            Assert.True(await sale.SaveBrokerDetail(new UpdateBrokerModel { UserId = 102, FirstName = "Samuel", Email = "samuel@brokers.test", PhoneNumber = "(555) 010-2222" }));

            var detail = await sale.GetBrokerDetail("A-503", "7003", "NV-9981");
            Assert.Equal(("Samuel", "Ortiz", "samuel@brokers.test", "(555) 010-2222"), (detail.FirstName, detail.LastName, detail.Email, detail.Phone));
        });

        [Fact]
        public Task QuoteSearchFindsTheBrokersQuotesByText() => TestPlatform.OnMainThread(async () =>
        {
            var found = await sale.SearchQuoteGroup(new SearchRequest { OrionBrokerId = "7001", Search = "HARBOR" });

            Assert.Equal(new[] { "harbor dental" }, found.Select(f => f.Name));
        });

        [Fact]
        public Task NewQuoteStatusIsClearedOnce() => TestPlatform.OnMainThread(async () =>
        {
            Assert.True(await sale.UpdateQuoteStatus("9004"));
            Assert.False((await sale.GetUnderWriterCases(new BrokerDataReuqestModel { brokerNumber = "7001" })).UnderwritingCases.Single(q => q.Id == 9004).IsNewCase);
            Assert.False(await sale.UpdateQuoteStatus("1"));
        });

        [Fact]
        public Task UploadedShareFilesKeepTheirNames() => TestPlatform.OnMainThread(async () =>
        {
            var form = new MultipartFormDataContent
            {
                { new StringContent("Q-9002"), "QuoteNumber" },
                { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "application.pdf" }
            };

            await sale.UploadSharefile(form);

            Assert.Contains(Stored("UploadedFiles"), u => (string)u["QuoteNumber"] == "Q-9002" && (string)u["Files"][0] == "application.pdf");
        });

        [Fact]
        public Task UserContactAndBrokersAreTheUsers() => TestPlatform.OnMainThread(async () =>
        {
            var user = new UserClient(ConfigurationManager.BrokerliteAPI);

            Assert.Equal(54, (await user.GetUserByid(101)).Single().StateId);
            Assert.Equal(new[] { 7001, 7002 }, (await user.GetBrokersByUserid(101)).Select(b => b.Orionbrokerid));
            Assert.Empty(await user.GetBrokersByUserid(999));
        });

        [Fact]
        public Task EffectiveDatesAreTheFirstOfTheStatesNextMonths() => TestPlatform.OnMainThread(async () =>
        {
            var plans = new PlanApiClient(ConfigurationManager.PlanApiBasePath);
            var next = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);

            Assert.Equal(new[] { next, next.AddMonths(1), next.AddMonths(2) }.Select(d => d.ToString("MM/dd/yyyy")), await plans.GetEffectiveDates(54));
            Assert.Equal(2, (await plans.GetEffectiveDates(41)).Count);
            Assert.Empty(await plans.GetEffectiveDates(99));
        });

        [Fact]
        public Task CarrierNetworksAreThoseOfTheCarriersAsked() => TestPlatform.OnMainThread(async () =>
        {
            var networks = await new PlanApiClient(ConfigurationManager.PlanApiBasePath).GetCarrierNetworks("1,8");

            Assert.Equal(new[] { 101, 102, 801 }, networks.SelectMany(c => c.NetworkDetails).Select(n => n.NetworkId));
        });

        [Fact]
        public Task RatesForAnOlderCensusAreHigher() => TestPlatform.OnMainThread(async () =>
        {
            var plans = new PlanApiClient(ConfigurationManager.PlanApiBasePath);
            Func<int, Task<decimal>> premium = async age => (await plans.GetCarriersforMedicalSummary(new CarrierAndPlansRequestModel
            {
                EmployeeList = new List<Employee> { new Employee { Id = 1, Age = age }, new Employee { Id = 2, Age = age } }
            })).SelectMany(c => c.Plans).SelectMany(p => p.EmployeeRates).Sum(r => r.Premium);

            Assert.True(await premium(55) > await premium(25));
            Assert.Equal(2 * 310.0m * 1.786m, (await plans.GetCarriersforMedicalSummary(new CarrierAndPlansRequestModel { EmployeeList = new List<Employee> { new Employee { Id = 1, Age = 55 }, new Employee { Id = 2, Age = 55 } } }))
                .First().Plans.First().EmployeeRates.Sum(r => r.Premium));
        });

        [Fact]
        public Task EmptyCensusIsRefused() => TestPlatform.OnMainThread(async () =>
        {
            var plans = new PlanApiClient(ConfigurationManager.PlanApiBasePath);

            Assert.Empty(await plans.GetCarriersforMedicalSummary(new CarrierAndPlansRequestModel { EmployeeList = new List<Employee>() }));
        });

        [Fact]
        public Task QuoteIsCreatedWithItsCensusCopiedAndItsCarriersSaved() => TestPlatform.OnMainThread(async () =>
        {
            var quotes = new QuoteClient(ConfigurationManager.QuoteliteApiBasePath);

            var created = await quotes.CreateQuote(new NewQuoteModel { GroupName = "Tidewater Surf", zipCode = "92101", BrokerId = 11, sicCode = "5812" });
            Assert.NotEqual(0, created.QuoteId);
            var members = await quotes.CreateQuoteCensus(new EmployeeRequestModel { quoteId = created.QuoteId, QuoteMembers = new List<QuoteMember> { new QuoteMember { FirstName = "E1", Age = 30 }, new QuoteMember { FirstName = "E2", Age = 40 } } });
            Assert.Equal(2, members.Select(m => m.Id).Distinct().Count(id => id != 0));
            var copy = await quotes.CopyQuotefromApplication(created.QuoteId);
            Assert.NotEqual(created.QuoteId, copy);
            var saved = await quotes.SaveQuoteCarrier(new PostCarriersRequestModel { QuoteId = created.QuoteId });
            Assert.NotEqual(0, saved.Id);

            Assert.Contains(await new CensusApiClient(ConfigurationManager.CensusliteApiBasePath).GetGroups("11", "tidewater"), g => g.Id == created.GroupId);
        });

        [Fact]
        public Task RefusedQuoteRequestsGiveEmptyAnswers() => TestPlatform.OnMainThread(async () =>
        {
            var quotes = new QuoteClient(ConfigurationManager.QuoteliteApiBasePath);

            Assert.Equal(0, (await quotes.CreateQuote(new NewQuoteModel { GroupName = "" })).QuoteId);
            Assert.Empty(await quotes.CreateQuoteCensus(new EmployeeRequestModel { quoteId = 1, QuoteMembers = new List<QuoteMember>() }));
            Assert.Equal(0, await quotes.CopyQuotefromApplication(1));
        });

        [Fact]
        public Task ProvidersAreFoundNearAPlaceAndAddedToAGroup() => TestPlatform.OnMainThread(async () =>
        {
            var search = new ProviderSearchClient(ConfigurationManager.ProviderSearchAPIBaseUrl);

            Assert.Equal(new[] { "94103", "94110" }, (await search.GetProviderGeolocation("941")).Select(g => g.Zip));
            Assert.Equal(new[] { "Truckee" }, (await search.GetProviderGeolocation("truck")).Select(g => g.City));
            var names = await search.GetProviderNames("94110", ConfigurationManager.DefaultSelectedCarrier, "Doctor", "mar");
            Assert.Equal(new[] { "Alvarez", "Allen" }, names.Select(n => n.LastName));
            Assert.Empty(await search.GetProviderNames("89501", ConfigurationManager.DefaultSelectedCarrier, "Doctor", "alv"));

            var found = await search.GetGroupByProviders(names[0], "94110");
            Assert.Equal("94110", found.Providers.Single().Locations[0].Zip);

            var id = await search.AddProviderToGroup(found.Providers[0].Locations.Select(l => new AddProviderRequestModel { MasterCensusGroupId = 3003, ProviderLocationId = l.ProviderLocationId, NetworkIds = l.Networkids }).ToList());
            Assert.False(string.IsNullOrEmpty(id));
            var group = (await new CensusApiClient(ConfigurationManager.CensusliteApiBasePath).GetGroups("11", "harborview")).Single();
            Assert.Equal(id, group.ProviderListUUID);
            Assert.Equal(string.Empty, await search.AddProviderToGroup(new List<AddProviderRequestModel>()));
        });

        [Fact]
        public Task CensusListsAndAddressChecks() => TestPlatform.OnMainThread(async () =>
        {
            var census = new CensusApiClient(ConfigurationManager.CensusliteApiBasePath);

            Assert.Contains(await census.GetPostalCodes(), p => p.ZipCode == "89501" && p.StateCode == "NV");
            Assert.Contains(await census.GetSICCodes(), s => s.Code == "5461");
            Assert.Equal(new[] { "CA", "NV", "AZ" }, (await census.GetStates()).Select(s => s.StateCode));
            Assert.True(await census.ValidatePostalCode("94103", "CA"));
            Assert.False(await census.ValidatePostalCode("94103", "NV"));
            Assert.Empty(await census.GetGroups("12", "sunrise"));
        });

        [Fact]
        public Task AgenciesAndNotificationMappingsAreTheUsers() => TestPlatform.OnMainThread(async () =>
        {
            var agencies = new AgencyClient(ConfigurationManager.BrokerliteAPI);

            var broker = await agencies.GetAgenciesByUserId(101);
            Assert.Equal((11, 7001), (broker.BrokerId, broker.OrionBrokerId));
            Assert.Equal(new[] { "Reyes Benefits Group", "Pacific Coast Insurance" }, broker.BrokerAgencies.Select(a => a.Name));
            Assert.True(await agencies.CreateUpdateNotificationMapping(new NotificatoinMapping { UserId = 101, Token = "t1", NotificationType = "InJeopardy", IsActive = true }));
            Assert.True(await agencies.CreateUpdateNotificationMapping(new NotificatoinMapping { UserId = 101, Token = "t1", NotificationType = "InJeopardy", IsActive = false }));
            Assert.False(await agencies.CreateUpdateNotificationMapping(new NotificatoinMapping { UserId = 101, NotificationType = "InJeopardy" }));

            Assert.False((bool)Stored("NotificationMappings").Single(m => (string)m["Token"] == "t1")["IsActive"]);
        });

        [Fact]
        public Task MailIsKeptAndOneWithoutAnAddressIsRefused() => TestPlatform.OnMainThread(async () =>
        {
            var mail = new DashboardApiClient(ConfigurationManager.DashboardApiBasePath);

            Assert.True(await mail.SendEmail(new EmailModel { ToEmail = "uw.lee@underwriting.test", Subject = "Q-9002", MailBody = "Documents attached" }));
            Assert.False(await mail.SendEmail(new EmailModel { Subject = "no one" }));

            Assert.Contains(Stored("Mails"), m => (string)m["Subject"] == "Q-9002" && (string)m["ToEmail"] == "uw.lee@underwriting.test");
        });

        [Fact]
        public Task EventsAreLogged() => TestPlatform.OnMainThread(async () =>
        {
            await LoggerService.EventLog(BrokerLogEvent.ProviderSearch, 42);

            Assert.Contains(Stored("Logs"), l => (int)l["EventId"] == 4 && (int)l["ReferenceId"] == 42);
        });

        [Fact]
        public Task UnreachableServerGivesEmptyAnswers() => TestPlatform.OnMainThread(async () =>
        {
            var down = new SaleClient("http://127.0.0.1:1/");

            Assert.Null((await down.GetAllCases("7001")).AllCases);
            Assert.False(await down.CreateTicket(new Case()));
            Assert.Empty(await new CensusApiClient("http://127.0.0.1:1/").GetPostalCodes());
        });
    }
}
