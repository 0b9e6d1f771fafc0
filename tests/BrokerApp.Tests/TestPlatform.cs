using System.IO;
using GARVADEX.BrokerApp.Host;
using Xunit;

// Xamarin.Forms, MessagingCenter and SessionManager hold global state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The platform set up as the host does, on a database of this test run.</summary>
    public static class TestPlatform
    {
        public static App Start()
        {
            HostPlatform.Init(Path.Combine(Path.GetTempPath(), "BrokerApp.Tests", System.Environment.ProcessId.ToString()));
            return HostPlatform.Start();
        }
    }
}
