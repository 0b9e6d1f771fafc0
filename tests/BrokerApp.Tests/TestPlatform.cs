using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.Components;
using GARVADEX.BrokerApp.Views.Menu;
using Plugin.Fingerprint;
using Xamarin.Forms;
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

        /// <summary>A new start of the app, on a device without a fingerprint sensor and with no
        /// stored login preference: it shows the login page.</summary>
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
            CrossFingerprint.Current.Available = false;
            ConfigurationDatabase.Instance.ClearUserPreference();
            return HostPlatform.Start();
        }

        public static WebView LoginWeb(Page login) => Ui.All<WebView>(login).Single();

        /// <summary>Taps Sign In on the login page on top, which then shows the identity server's form.</summary>
        public static async Task<Page> OpenSignIn(App app)
        {
            var login = HostPlatform.CurrentPage(app);
            ((LoginViewModel)login.BindingContext).LoginCommand.Execute(null);
            await Ui.Until(() => HostPlatform.WebPages.TryGetValue(LoginWeb(login), out var page) && page.Url.Contains("connect/authorize"));
            return login;
        }

        /// <summary>Signs in on the login page on top, as a user would, and waits for the dashboard.</summary>
        public static async Task<TabsPage> SignIn(App app, string user = "broker@brokers.test", string password = "Broker#2026")
        {
            var login = await OpenSignIn(app);
            await HostPlatform.SubmitForm(LoginWeb(login), new Dictionary<string, string> { ["username"] = user, ["password"] = password });
            await Ui.Until(() => HostPlatform.CurrentPage(app) is TabsPage tabs && !((DashboardViewModel)tabs.BindingContext).IsBusy && ((DashboardViewModel)tabs.BindingContext).HasLoaded);
            return (TabsPage)HostPlatform.CurrentPage(app);
        }

        /// <summary>The dashboard's tiles.</summary>
        public static View Tiles(TabsPage tabs) => ((ViewCell)((ITemplatedItemsView<Cell>)Ui.All<ListView>(Ui.All<DashboardViewPage>(tabs).Single()).First()).TemplatedItems[0]).View;

        /// <summary>The page on display is the given one, beneath the menu, with the user still signed in.</summary>
        public static void SignedInOn<TPage>(App app) where TPage : Page
        {
            Assert.IsType<BrokerMenu>(Ui.Top(app));
            Assert.IsType<TPage>(HostPlatform.CurrentPage(app));
            Assert.Equal(101, SessionManager.Instance.UserId);
        }

        /// <summary>Runs the steps with the address setting pointed at a port where no server
        /// listens, as when the network is down, and puts the address back after.</summary>
        public static async Task WithServerDown(string setting, Func<Task> steps)
        {
            var address = PCLAppConfig.ConfigurationManager.AppSettings[setting];
            PCLAppConfig.ConfigurationManager.AppSettings[setting] = "http://127.0.0.1:1/";
            try
            {
                await steps();
            }
            finally
            {
                PCLAppConfig.ConfigurationManager.AppSettings[setting] = address;
            }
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
