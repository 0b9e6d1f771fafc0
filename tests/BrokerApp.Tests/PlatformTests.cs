/*
 * Checks the app's local storage, the reference data it ships with and the resources of one page.
 * Each test runs on the main thread of the platform that the constructor starts. The login and
 * preference tests write through ConfigurationDatabase.Instance or through the ISQLite connection
 * from DependencyService, and read back through ConfigurationDatabase. They therefore rely on both
 * paths reaching the same store.
 */
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    public class PlatformTests
    {
        public PlatformTests()
        {
            // xUnit builds a new instance of the class for every test, so the platform is started
            // again before each one.
            TestPlatform.Start();
        }

        [Fact]
        public Task SavedLoginIsReadBackAndReplacedByTheNextOne() => TestPlatform.OnMainThread(async () =>
        {
            ConfigurationDatabase.Instance.SaveLogin(new Login { UserId = 7, Username = "first@brokers.test", AccessToken = "a1" });
            // GetLogin must return only the latest save: the tuple comparison fails if any field
            // of the first login (user 7, token a1) is read back.
            ConfigurationDatabase.Instance.SaveLogin(new Login { UserId = 8, Username = "second@brokers.test", AccessToken = "a2", RefreshToken = "r2" });

            var login = ConfigurationDatabase.Instance.GetLogin();

            Assert.Equal(("second@brokers.test", 8, "a2", "r2"), (login.Username, login.UserId, login.AccessToken, login.RefreshToken));
        });

        [Fact]
        public Task ClearingOnePreferenceKeepsTheOthersAndClearingAllRemovesThem() => TestPlatform.OnMainThread(async () =>
        {
            var connection = DependencyService.Get<ISQLite>().GetConnection();
            connection.InsertAll(new[]
            {
                new UserLoginPreference { UserId = 8, LoginPreferenceId = 1 },
                new UserLoginPreference { UserId = 8, LoginPreferenceId = 2 }
            });

            // Clearing with an id removes just that preference of user 8; the call without an
            // argument then removes all that are left.
            ConfigurationDatabase.Instance.ClearUserPreference(2);
            Assert.Equal(new[] { 1 }, ConfigurationDatabase.Instance.GetUserLoginPreferences().Select(p => p.LoginPreferenceId));

            ConfigurationDatabase.Instance.ClearUserPreference();
            Assert.Empty(ConfigurationDatabase.Instance.GetUserLoginPreferences());
        });

        [Fact]
        public Task ServiceRequestSubtypesShipWithTheApp() => TestPlatform.OnMainThread(async () =>
        {
            var subtypes = ConfigurationDatabase.Instance.GetSubTypeRequest();

            Assert.Contains(subtypes, s => s.AM_Subtype__c == "Employee Changes/ Requests" && s.AttachmentRequired);
        });

        [Fact]
        public Task PageUsesTheAppResourcesAndShowsItsBinding() => TestPlatform.OnMainThread(async () =>
        {
            var page = new InAppBrowserCode(new BrowserViewModel { Title = "Rate Table" });

            // The header is reached through the title view, a StackLayout whose first child is the
            // Label bound to Title. White text shows the app's resources were applied to the page.
            var header = (Label)((StackLayout)NavigationPage.GetTitleView(page)).Children[0];
            Assert.Equal("Rate Table", header.Text);
            Assert.Equal(Color.White, header.TextColor);
        });
    }
}
