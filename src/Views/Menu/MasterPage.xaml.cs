/*
 * Menu page that binds a menu view model, shows the session phone number, and reacts to three
 * command messages while it is visible. The message subscriptions are added in OnAppearing and
 * removed in OnDisappearing. Logout reads the session token to build a sign-out address, clears
 * stored preferences and the session, then opens the login page as the only page left on the
 * stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.ViewModel;

namespace GARVADEX.BrokerApp.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        private BrokerMenuViewmodel _viewModel;

        public MasterPage(BrokerMenuViewmodel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            BindingContext = _viewModel;
            IconImageSource = "hamburger.png";
            Title = "Broker App";
            // An empty or null session phone number is shown as "NA".
            _viewModel.PhoneNumber = string.IsNullOrEmpty(SessionManager.Instance.PhoneNumber) ? "NA" : SessionManager.Instance.PhoneNumber;

            NavigationPage.SetBackButtonTitle(this, "");
        }

        private async Task Logout()
        {
            // Built before Reset below because it reads the access token from the session. Both
            // values are escaped so they stay intact as query parameters.
            var endpoint = $"{ConfigurationManager.LogoutEndpoint}?id_token_hint={Uri.EscapeDataString(SessionManager.Instance.AuthenticationToken.AccessToken)}&post_logout_redirect_uri={Uri.EscapeDataString(ConfigurationManager.AuthorizeEndpoint)}";
            ConfigurationDatabase.Instance.ClearUserPreference();
            SessionManager.Instance.Reset();
            // Pushing first makes the login page the last entry in the stack, which is the one
            // page the loop below leaves in place.
            await Navigation.PushAsync(new LoginView(new LoginViewModel(false, endpoint)));
            // The signed-in pages beneath the login page are removed, so back cannot return to
            // them.
            foreach (var page in Navigation.NavigationStack.Take(Navigation.NavigationStack.Count - 1).ToList())
            {
                Navigation.RemovePage(page);
            }
        }

        private async Task QuoteLiteEvent()
        {
            // Parsing through Uri makes a malformed configured address throw here, before any page
            // is pushed.
            await Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { BrowserSource = new Uri(ConfigurationManager.QuoteLiteURI).ToString(), Title = "Quote Lite" }));
        }

        private async Task WorksheetEvent()
        {
            await Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { BrowserSource = new Uri(ConfigurationManager.NewHireworksheetURI).ToString(), Title = "New Hire WorkSheet" }));
        }

        protected override async void OnAppearing()
        {
            // Paired with the unsubscribes in OnDisappearing, so these handlers run only while the
            // page is showing.
            MessagingCenter.Subscribe<CommandMessage>(this, "LogoutEvent", async (commandMessage) =>
            {
                await Logout();
            });
            MessagingCenter.Subscribe<CommandMessage>(this, "QuoteLiteEvent", async (commandMessage) =>
            {
                await QuoteLiteEvent();
            });
            MessagingCenter.Subscribe<CommandMessage>(this, "WorksheetEvent", async (commandMessage) =>
            {
                await WorksheetEvent();
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The message names must match the subscribe calls exactly, or the subscription stays
            // active.
            MessagingCenter.Unsubscribe<CommandMessage>(this, "LogoutEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "QuoteLiteEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "WorksheetEvent");
        }
    }
}
