/*
 * Drives the broker profile and notification pages through their view models, signed in before
 * every test, and checks what reaches StandInServer.Data and the local settings. OpenProfile
 * pushes a fresh page and waits until the profile and the state list have loaded, so each visit
 * shows what the server holds at that moment. A save goes through SaveCommand or SaveBrokerDetail,
 * which gives false when a field is invalid or the user is not the signed-in one. Notification
 * switches write the local settings and post mappings that carry the device's push token.
 */
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    public class ProfileTests
    {
        readonly App app;

        public ProfileTests()
        {
            app = TestPlatform.Start();
            TestPlatform.SignedIn();
        }

        async Task<(BrokerProfile Page, BrokerProfileViewModel ViewModel)> OpenProfile()
        {
            var viewModel = new BrokerProfileViewModel();
            var page = new BrokerProfile(viewModel);
            await Ui.Navigation(app).PushAsync(page);
            // Loading is asynchronous; waiting for both the first name and the states keeps the
            // test from reading half-filled fields.
            await Ui.Until(() => viewModel.FirstName != null && viewModel.States.Count > 0);
            return (page, viewModel);
        }

        [Fact]
        public Task SavedProfileIsShownOnTheNextVisit() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenProfile();
            Assert.Equal(("Dana", "Reyes Benefits Group", "CA,NV,AZ"), (viewModel.FirstName, viewModel.AgencyName, string.Join(",", viewModel.States)));
            // The selection is made on the ListView, not on the view model, so the page's own
            // handler must fill the agency name and number and set IsAgencySelected.
            page.FindByName<ListView>("AgencyListView").SelectedItem = viewModel.AgencyList[1];
            Assert.Equal(("Pacific Coast Insurance", "A-502", true), (viewModel.AgencyName, viewModel.AgencyNumber, viewModel.IsAgencySelected));
            (viewModel.Address1, viewModel.City, viewModel.State, viewModel.ZipCode) = ("1 Market St", "San Francisco", "CA", "94103");
            (viewModel.MailingAddress1, viewModel.MailingCity, viewModel.MailingState, viewModel.MailingZipCode) = ("PO Box 9", "Reno", "NV", "89501");

            viewModel.SaveCommand.Execute(null);

            // Success shows only as an alert, so the test waits for its text before opening the
            // profile again.
            await Ui.Until(() => HostPlatform.Alerts.Any(a => a.Contains("Broker detail updated successfully.")));
            var (_, next) = await OpenProfile();
            // The second OpenProfile builds a new view model, so these values come from the server
            // and not from the first page.
            Assert.Equal(("1 Market St", "94103", "NV", "89501"), (next.Address1, next.ZipCode, next.MailingState, next.MailingZipCode));
            // With user id 999 instead of the signed-in one, SaveBrokerDetail is expected to
            // return false rather than throw.
            SessionManager.Instance.UserId = 999;
            Assert.False(await next.SaveBrokerDetail());
        });

        [Fact]
        public Task EmptyFieldsAndAZipOfAnotherStateAreNotSaved() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenProfile();
            (viewModel.FirstName, viewModel.Email, viewModel.Address1, viewModel.City, viewModel.State, viewModel.ZipCode) = ("", "", "2 Main St", "Sparks", "NV", "94103");
            // A zip of another state on a Nevada address is only checked when the zip entry loses
            // focus, so the test unfocuses it and waits for AddressErrorVisible before saving.
            Ui.Unfocus(Ui.All<Entry>(page).Single(e => e.Placeholder == "Zip Code"));
            await Ui.Until(() => viewModel.AddressErrorVisible);
            viewModel.MailingZipCode = "";

            // Each invalid field turns its own error flag on and the save stops. Fields left
            // valid, such as last name and the physical city and state, keep their flags off.
            Assert.False(await viewModel.SaveBrokerDetail());

            Assert.True(viewModel.FirstNameErrorVisible && viewModel.EmailErrorVisible && viewModel.AddressErrorVisible && viewModel.MailingZipcodeErrorVisible);
            Assert.False(viewModel.LastNameErrorVisible || viewModel.PCityErrorVisible || viewModel.PStateErrorVisible);
            // Nothing with the typed city may reach the server's Brokers list.
            Assert.DoesNotContain(StandInServer.Data["Brokers"].AsArray(), b => (string)b["City"] == "Sparks");
        });

        [Fact]
        public Task NotificationSwitchesAreStoredAndPostedWithTheDeviceToken() => TestPlatform.OnMainThread(async () =>
        {
            var viewModel = new NotificationViewModel();
            var page = new NotificationPage(viewModel);
            await Ui.Navigation(app).PushAsync(page);
            Switch Toggle(string classId) => Ui.All<Switch>(page).Single(s => s.ClassId == classId);
            // The counter starts from the page's own count, and every Toggled event of any switch
            // adds one. Flip waits until the view model's count catches up, so every handler,
            // including ones set off on other switches, has finished.
            var toggled = viewModel.PageLoadCount;
            foreach (var toggle in Ui.All<Switch>(page)) toggle.Toggled += (s, e) => toggled++;
            // Each flip's posts return, as the page counts them, before the next flip.
            async Task Flip(string classId, bool on)
            {
                Toggle(classId).IsToggled = on;
                await Ui.Until(() => viewModel.PageLoadCount == toggled);
            }

            await Flip("allnotification", true);
            await Flip("underwritingnNotifications", false);
            // Turning underwriting off also clears its three sub-switches on the view model.
            Assert.False(viewModel.ApprovedCases || viewModel.InJeopardy || viewModel.PendingItemsNeeded);
            await Flip("underwritingnNotifications", true);

            var stored = ConfigurationDatabase.Instance.GetNotificationSettings();
            // Turning underwriting back on sets its sub-switches again, and all four settings are
            // stored locally.
            Assert.True(stored.AllNotification && stored.UnderwritingNotifications && stored.ApprovedCases && stored.InJeopardy);
            // The posted mapping must be active and carry the current push token and user 101;
            // posting is asynchronous, so the check polls.
            await Ui.Until(() => StandInServer.Data["NotificationMappings"].AsArray().Any(m => (string)m["NotificationType"] == "underwritingnNotifications" && (bool)m["IsActive"]
                && (string)m["Token"] == CrossFirebasePushNotification.Current.Token && (int)m["UserId"] == 101));

            // No wait follows this toggle, so turning everything off must clear the stored
            // underwriting setting synchronously.
            Toggle("allnotification").IsToggled = false;
            Assert.False(ConfigurationDatabase.Instance.GetNotificationSettings().UnderwritingNotifications);
        });
    }
}
