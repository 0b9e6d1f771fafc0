using System.IO;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Server;
using Xunit;

// Xamarin.Forms, MessagingCenter and SessionManager hold global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The platform set up as the host does, on a database of this test run, and the
    /// server stand-in started in this process.</summary>
    public static class TestPlatform
    {
        static bool serverStarted;

        public static App Start()
        {
            HostPlatform.Init(Path.Combine(Path.GetTempPath(), "BrokerApp.Tests", System.Environment.ProcessId.ToString()));
            if (!serverStarted)
            {
                StandInServer.Build().StartAsync().GetAwaiter().GetResult();
                serverStarted = true;
            }
            return HostPlatform.Start();
        }
    }
}
