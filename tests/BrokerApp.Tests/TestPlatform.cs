using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Server;
using Xunit;

// Xamarin.Forms, MessagingCenter and SessionManager hold global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The platform set up as the host does, on a new database for this test run, and
    /// the server stand-in started in this process.</summary>
    public static class TestPlatform
    {
        static bool serverStarted;

        public static App Start()
        {
            if (!serverStarted)
            {
                var folder = Path.Combine(Path.GetTempPath(), "BrokerApp.Tests", Environment.ProcessId.ToString());
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
                HostPlatform.Init(folder);
                StandInServer.Build().StartAsync().GetAwaiter().GetResult();
                serverStarted = true;
            }
            return HostPlatform.Start();
        }

        /// <summary>Runs a test's steps on the app's main thread, as a user's taps would.</summary>
        public static Task OnMainThread(Func<Task> steps) => HostPlatform.OnMainThread(steps);

        /// <summary>The session and local tables of broker@brokers.test after sign-in.</summary>
        public static void SignedIn() => HostPlatform.OnMainThread(async () =>
        {
            var session = SessionManager.Instance;
            (session.UserId, session.BrokerId, session.OrionBrokerId, session.OrionBrokerIds, session.FirstName, session.LastName) = (101, 11, 7001, "7001,7002,", "Dana", "Reyes");
            var census = new CensusApiClient(ConfigurationManager.CensusliteApiBasePath);
            if (ConfigurationDatabase.Instance.GetSicCodes().Count == 0)
            {
                ConfigurationDatabase.Instance.InsertSicCodes((await census.GetSICCodes()).Select(k => new SicCode { Id = k.Id, Code = k.Code, Description = k.Description }).ToList());
                ConfigurationDatabase.Instance.InsertPostalCodes((await census.GetPostalCodes()).Select(k => new PostalCodes { Id = k.Id, ZipCode = k.ZipCode, County = k.County, CountyCode = k.CountyCode, StateCode = k.StateCode, StateName = k.StateName }).ToList());
            }
        }).GetAwaiter().GetResult();
    }
}
