/*
 * Calls the service clients directly, outside any page, to check what each one returns when the
 * server refuses a request or cannot be reached, and that logged events arrive. Every refused or
 * failed call must give an empty, zero, null or false answer rather than throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.ServiceClients;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The service clients' error paths, which no page test takes.</summary>
    public class ServiceClientTests
    {
        public ServiceClientTests()
        {
            TestPlatform.Start();
        }

        static IEnumerable<JsonObject> Stored(string name) => StandInServer.Data[name].AsArray().OfType<JsonObject>();

        [Fact]
        public Task RefusedRequestsGiveEmptyAnswers() => TestPlatform.OnMainThread(async () =>
        {
            var quotes = new QuoteClient(ConfigurationManager.QuoteliteApiBasePath);

            // An empty group name is refused, and CreateQuote then gives a model whose QuoteId is
            // 0.
            Assert.Equal(0, (await quotes.CreateQuote(new NewQuoteModel { GroupName = "" })).QuoteId);
            Assert.Empty(await quotes.CreateQuoteCensus(new EmployeeRequestModel { quoteId = 1, QuoteMembers = new List<QuoteMember>() }));
            // A refused copy gives 0 instead of a new quote id.
            Assert.Equal(0, await quotes.CopyQuotefromApplication(1));
            Assert.Empty(await new PlanApiClient(ConfigurationManager.PlanApiBasePath).GetCarriersforMedicalSummary(new CarrierAndPlansRequestModel { EmployeeList = new List<Employee>() }));
            Assert.Equal(string.Empty, await new ProviderSearchClient(ConfigurationManager.ProviderSearchAPIBaseUrl).AddProviderToGroup(new List<AddProviderRequestModel>()));
            Assert.False(await new AgencyClient(ConfigurationManager.BrokerliteAPI).CreateUpdateNotificationMapping(new NotificatoinMapping { UserId = 101, NotificationType = "InJeopardy" }));
            Assert.False(await new DashboardApiClient(ConfigurationManager.DashboardApiBasePath).SendEmail(new EmailModel { Subject = "no one" }));
        });

        [Fact]
        public Task EventsAreLogged() => TestPlatform.OnMainThread(async () =>
        {
            await LoggerService.EventLog(BrokerLogEvent.ProviderSearch, 42);

            // ProviderSearch must be stored as event id 4 with the reference id passed in.
            Assert.Contains(Stored("Logs"), l => (int)l["EventId"] == 4 && (int)l["ReferenceId"] == 42);
        });

        [Fact]
        public Task UnreachableServerGivesEmptyAnswers() => TestPlatform.OnMainThread(async () =>
        {
            // Nothing listens on port 1 of the loopback address, so every call of these clients
            // fails to connect.
            var down = new SaleClient("http://127.0.0.1:1/");
            await TestPlatform.WithServerDown("SaleAPIBaseUrl", async () => Assert.False(await down.CreateTicket(new Case())));

            // GetAllCases still returns an object, with AllCases null, and GetPostalCodes returns
            // an empty list.
            Assert.Null((await down.GetAllCases("7001")).AllCases);
            Assert.Empty(await new CensusApiClient("http://127.0.0.1:1/").GetPostalCodes());
        });
    }
}
