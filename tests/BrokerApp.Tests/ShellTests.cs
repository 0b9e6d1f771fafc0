/*
 * Drives the broker app end to end with xUnit facts, each run on the main thread through
 * TestPlatform.OnMainThread against the app started in the constructor. Each step executes a
 * command on a view model or the menu, then waits with Ui.Until for the navigation stack, the
 * modal stack or a view-model flag to change. Pages are popped between steps so the next lookup
 * finds the menu again. Singletons such as SessionManager, ConfigurationDatabase and
 * CrossFingerprint, plus the HostPlatform answer queues, carry state across steps, so answers and
 * fingerprint results must be set before the action that uses them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.Components;
using GARVADEX.BrokerApp.Views.Menu;
using GARVADEX.BrokerApp.Views.PopUp;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.ProXamTabs.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    /// <summary>The whole app from its start, as a user signs in and moves through it.</summary>
    public class ShellTests
    {
        /// <summary>
        /// Not readonly because the fingerprint fact restarts the app and later reads of Current
        /// must see the new instance.
        /// </summary>
        App app;

        /// <summary>
        /// xUnit creates a new instance for every fact, so each fact starts from its own freshly
        /// started app on the login page.
        /// </summary>
        public ShellTests()
        {
            app = TestPlatform.Start();
        }

        /// <summary>
        /// Evaluated on every read, so after any navigation it returns the page now shown rather
        /// than the one captured earlier.
        /// </summary>
        Page Current => HostPlatform.CurrentPage(app);

        /// <summary>
        /// Returns the TabsPage reached after signing in, so callers can read the dashboard bound
        /// to it.
        /// </summary>
        Task<TabsPage> SignIn(string user = "broker@brokers.test", string password = "Broker#2026") => TestPlatform.SignIn(app, user, password);

        /// <summary>
        /// Takes the last BrokerMenu on the navigation stack and casts its Master's binding
        /// context; Last throws when no BrokerMenu is present, so it is only usable after sign-in.
        /// </summary>
        static BrokerMenuViewmodel Menu(App app) => (BrokerMenuViewmodel)((BrokerMenu)app.MainPage.Navigation.NavigationStack.Last(p => p is BrokerMenu)).Master.BindingContext;

        [Fact]
        public Task SignInLandsOnTheUsersDashboardAndLogOutReturnsToTheLoginPage() => TestPlatform.OnMainThread(async () =>
        {
            var tabs = await SignIn();
            var texts = HostPlatform.VisibleTexts(tabs);
            // Only the first two visible texts are compared, a heading followed by its count, so
            // later dashboard content can change freely.
            Assert.Equal(new[] { "Underwriting Cases", "4" }, texts.Take(2));
            // The id list keeps its trailing comma, while the single id equals its first entry.
            Assert.Equal(("broker@brokers.test", "7001,7002,", 7001), (SessionManager.Instance.Username, SessionManager.Instance.OrionBrokerIds, SessionManager.Instance.OrionBrokerId));
            Assert.Equal("broker@brokers.test", ConfigurationDatabase.Instance.GetLogin().Username);
            Assert.Contains(ConfigurationDatabase.Instance.GetCarrierNetworks(), n => n.CarrierNetworkIds == "101,102,301,302,801");
            Assert.Contains(ConfigurationDatabase.Instance.GetCarrierLogos(), l => l.Name == "Kaiser Permanente");

            Menu(app).RedirectCommand.Execute("profile");
            await Ui.Until(() => Ui.Top(app) is BrokerProfile);
            // Popping the profile leaves the menu on top, which the log-out command needs.
            await app.MainPage.Navigation.PopAsync();

            Menu(app).RedirectCommand.Execute("logOut");
            await Ui.Until(() => Ui.Top(app) is LoginView);
            // Log-out replaces the whole stack, so only the login page remains.
            Assert.Single(app.MainPage.Navigation.NavigationStack);
            var logout = TestPlatform.LoginWeb(Ui.Top(app));
            // Waits for the login web view to reach the identity server's end-session endpoint,
            // which ends the server-side session as well.
            await Ui.Until(() => HostPlatform.WebPages.TryGetValue(logout, out var page) && page.Url.Contains("connect/endsession"));
            Assert.True(((LoginViewModel)Ui.Top(app).BindingContext).IsButtonVisible);
        });

        [Fact]
        public Task WrongPasswordStaysOnTheIdentityPageAndBackReturnsToTheButtons() => TestPlatform.OnMainThread(async () =>
        {
            var login = await TestPlatform.OpenSignIn(app);
            var viewModel = (LoginViewModel)login.BindingContext;

            // Posts the form straight to the web page keyed by this login view's web view, the way
            // a user would submit it.
            await HostPlatform.SubmitForm(TestPlatform.LoginWeb(login), new Dictionary<string, string> { ["username"] = "broker@brokers.test", ["password"] = "wrong" });

            Assert.Contains("Invalid username or password.", HostPlatform.WebPages[TestPlatform.LoginWeb(login)].Html);
            // Same instance means the failed attempt caused no navigation.
            Assert.Same(login, Current);
            Assert.True(viewModel.IsWebViewVisible && !viewModel.IsButtonVisible);
            // The command name is used as it stands, lower-case.
            viewModel.backtoLoginCommand.Execute(null);
            Assert.True(!viewModel.IsWebViewVisible && viewModel.IsButtonVisible);

            // The identity server sends the user back with an error instead of a code.
            await TestPlatform.OpenSignIn(app);
            // Awaited directly so the flags can be checked once the error redirect has been fully
            // handled.
            await viewModel.NavigatingCommand(ConfigurationManager.RedirectUri + "?error=access_denied");
            Assert.True(!viewModel.IsBusy && !viewModel.IsWebViewVisible && viewModel.IsButtonVisible);
        });

        [Fact]
        public Task FingerprintIsOfferedAfterSignInAndThenSignsInFromTheStoredLogin() => TestPlatform.OnMainThread(async () =>
        {
            // Fingerprint setup and the queued action-sheet answer must come before SignIn,
            // because the enable prompt appears during sign-in and consumes that answer.
            CrossFingerprint.Current.Available = true;
            CrossFingerprint.Current.NextResult = FingerprintAuthenticationResultStatus.Succeeded;
            SessionManager.Instance.DisableBiometricAuth = false;
            HostPlatform.ActionSheetAnswers.Enqueue("Tap here to Enable Fingerprint");
            await SignIn();
            // The preference is stored asynchronously after the prompt, so the restart must wait
            // for it.
            await Ui.Until(() => ConfigurationDatabase.Instance.GetUserLoginPreferences().Any(p => p.LoginPreferenceId == LoginPreference.ThumbPrintPreference));

            // Restarting with the stored login and preference should sign in by fingerprint with
            // no credentials entered.
            app = HostPlatform.Start();

            await Ui.Until(() => Current is TabsPage tabs && ((DashboardViewModel)tabs.BindingContext).HasLoaded);
            // The user id comes only from the automatic sign-in, so it shows the stored login was
            // used.
            Assert.Equal(101, SessionManager.Instance.UserId);
        });

        [Fact]
        public Task TooManyFingerprintAttemptsOffersAFreshSignIn() => TestPlatform.OnMainThread(async () =>
        {
            var tabs = await SignIn();
            CrossFingerprint.Current.Available = true;
            CrossFingerprint.Current.NextResult = FingerprintAuthenticationResultStatus.TooManyAttempts;
            // Shows a login page over an active session without logging out, so the fingerprint
            // path runs from a signed-in state.
            app.MainPage = new NavigationPage(new LoginView(new LoginViewModel()));
            var viewModel = (LoginViewModel)Current.BindingContext;
            // Accepts the alert raised after too many attempts, which leads to the fresh sign-in.
            HostPlatform.AlertAnswers.Enqueue(true);

            viewModel.TouchCommand.Execute(null);

            // Accepting pushes the sign-in as a modal LoginView rather than replacing the stack.
            await Ui.Until(() => app.MainPage.Navigation.ModalStack.LastOrDefault() is LoginView);
            Assert.Contains(HostPlatform.Alerts, a => a.Contains("Please retry or use your email and password to sign in"));
            await TestPlatform.SignIn(app);
            // A successful sign-in closes that modal and leaves the menu on top.
            Assert.Empty(app.MainPage.Navigation.ModalStack);
            Assert.IsType<BrokerMenu>(Ui.Top(app));
        });

        [Fact]
        public Task MenuOpensEachScreenCallsAndMailsTheAccountManager() => TestPlatform.OnMainThread(async () =>
        {
            await SignIn();
            var menu = Menu(app);
            // Maps each menu key to the title its page must show.
            var pages = new Dictionary<string, string>
            {
                ["quickquote"] = "Quick Quote", ["providersearch"] = "Provider Search", ["ratetable"] = "Rate Table", ["newhiresheet"] = "New Hire WorkSheet",
                ["quotelite"] = "Quote Lite", ["california"] = "California", ["nevada"] = "Nevada", ["profile"] = "Broker Profile", ["requestservice"] = "Select a Service"
            };
            foreach (var key in pages.Keys)
            {
                menu.RedirectCommand.Execute(key);
                // Waits until any page has been pushed over the menu.
                await Ui.Until(() => Ui.Top(app) is not BrokerMenu);
                var page = Ui.Top(app);
                // Pages without a Title carry it in a title view whose first child is a Label; the
                // casts throw if that layout differs.
                Assert.Equal(pages[key], page.Title ?? ((Label)((StackLayout)NavigationPage.GetTitleView(page)).Children[0]).Text);
                // In-app browser pages load asynchronously, so the check waits until their only
                // web view has content.
                if (page is InAppBrowserCode)
                {
                    await Ui.Until(() => HostPlatform.WebPages.TryGetValue(Ui.All<WebView>(page).Single(), out var shown) && shown.Html.Contains("Stand-in for the page at"));
                }
                // Popping returns to the menu before the next key is executed.
                await app.MainPage.Navigation.PopAsync();
            }
            menu.RedirectCommand.Execute("notification");
            await Ui.Until(() => Ui.Top(app) is NotificationPage);
            await app.MainPage.Navigation.PopAsync();

            // These keys switch sections of the dashboard instead of pushing a page.
            menu.RedirectCommand.Execute("underwritingcase");
            var dashboard = (DashboardViewModel)((TabsPage)Current).BindingContext;
            await Ui.Until(() => dashboard.ShowUnderwritingCases);
            menu.RedirectCommand.Execute("inforcebusiness");
            await Ui.Until(() => dashboard.ShowInforceBusiness);

            // Support does not navigate; it reveals contact buttons inside the menu's master page.
            menu.RedirectCommand.Execute("support");
            Assert.True(menu.SupportLableVisible);
            var master = ((BrokerMenu)Ui.Top(app)).Master;
            Assert.Contains("(555) 010-1101", HostPlatform.VisibleTexts(master));
            Ui.Click(Ui.All<Button>(master).Single(b => b.Text == "(555) 010-1101"));
            Ui.Click(Ui.All<Button>(master).Single(b => b.Text == ConfigurationManager.AccountManagementEmail));
            // The dialled number and opened URI are recorded by the host, and the last entries
            // belong to the two clicks above.
            Assert.Equal("(555) 010-1101", PhoneDialer.Dialled.Last());
            Assert.Equal("mailto:" + ConfigurationManager.AccountManagementEmail, HostPlatform.OpenedUris.Last().ToString());
        });

        [Fact]
        public Task IneligibleBrokerGetsThePopupInsteadOfRequestService() => TestPlatform.OnMainThread(async () =>
        {
            // This account is expected to be refused the service request.
            await SignIn("agent@brokers.test", "Agent#2026");

            Menu(app).RedirectCommand.Execute("requestservice");

            await Ui.Until(() => app.MainPage.Navigation.ModalStack.LastOrDefault() is CustomMessagePopUp);
        });

        [Fact]
        public Task TabsOpenQuickQuoteAndProviderSearchAndAPushRaisesTheAlert() => TestPlatform.OnMainThread(async () =>
        {
            var tabs = await SignIn();
            var bar = Ui.All<PXTabsView>(tabs).Single();

            // Selecting a tab pushes its page over the tabs, so each page is popped before the
            // next tab is selected.
            bar.Select(bar.Tabs[1]);
            await Ui.Until(() => Current is NewQuoteView);
            await tabs.Navigation.PopAsync();
            bar.Select(bar.Tabs[2]);
            await Ui.Until(() => Current is ProviderSearchView);
            await tabs.Navigation.PopAsync();

            // An incoming push must raise an alert while the tabs are shown.
            HostPlatform.ReceivePushNotification("Case approved");
            await Ui.Until(() => HostPlatform.Alerts.Last().Contains("You have been alerted"));
        });

        [Fact]
        public Task RegisterAndForgotPasswordOpenTheirAddresses() => TestPlatform.OnMainThread(async () =>
        {
            // No sign-in happens here, so the current page is still the login page from the
            // constructor.
            var viewModel = (LoginViewModel)Current.BindingContext;

            viewModel.RegisterCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app) is InAppBrowserCode);
            Assert.Equal(ConfigurationManager.RegisterUrl, ((BrowserViewModel)Ui.Top(app).BindingContext).BrowserSource);
            await app.MainPage.Navigation.PopAsync();
            viewModel.ForgotPasswordCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app) is InAppBrowserCode);
            Assert.Equal(ConfigurationManager.ForgotPasswordUrl, ((BrowserViewModel)Ui.Top(app).BindingContext).BrowserSource);
        });

        [Fact]
        public Task OpeningANewUnderwritingCaseMarksItSeen() => TestPlatform.OnMainThread(async () =>
        {
            var tabs = await SignIn();
            var dashboard = (DashboardViewModel)tabs.BindingContext;
            // Opens the case list with every case included, so the carousel holds all of them.
            await dashboard.GotoUnderwritingCases("all");

            // Moving to position 2 shows the third case, which opens it.
            Ui.All<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>(Ui.All<UnderwritingCasesPage>(tabs).Single()).Single().Position = 2;

            // The flag is cleared on the server's data, so the wait reads that data rather than
            // the view model.
            await Ui.Until(() => !(bool)StandInServer.Data["UnderwritingCases"].AsArray().Single(q => (int)q["Id"] == 9003)["IsNewCase"]);
        });
    }
}
