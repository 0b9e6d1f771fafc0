/*
 * Backs the broker menu: it shows the broker's name, opens the phone dialer or a mail client, logs
 * out, and turns menu taps into navigation. RedirectCommand takes a string key and checks it
 * against each known key in turn, then pushes a page onto the main navigation stack, opens a
 * browser page with a configured address, sends MessagingCenter messages, or toggles the support
 * label. The request-service entry first asks the sale API whether the broker is eligible and
 * stores the answer in SessionManager before choosing a page or a popup. Exceptions in the dialer,
 * email and redirect commands are reported to AppCenter crash tracking instead of being rethrown.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.GoogleAnalytics;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Extensions;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.PopUp;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class BrokerMenuViewmodel : BaseViewModel
    {
        private string _brokerName;
        private string phoneNumber;
        private bool _supportLableVisible;
        /// <summary>
        /// Set to 0 when the support label is hidden; showing the label leaves this value as it is.
        /// </summary>
        private int _supportLableOpacity;

        #region Public properties

        public string BrokerName
        {
            get { return _brokerName; }
            set
            {
                SetProperty(ref _brokerName, value);
            }
        }

        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                SetProperty(ref phoneNumber, value);
            }
        }

        public bool SupportLableVisible
        {
            get { return _supportLableVisible; }
            set { SetProperty(ref _supportLableVisible, value); }
        }

        public int SupportLableOpacity
        {
            get { return _supportLableOpacity; }
            set { SetProperty(ref _supportLableOpacity, value); }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command parameter is the number to dial; a null parameter throws on ToString and is
        /// caught by the general handler, while FeatureNotSupportedException covers devices that
        /// cannot dial.
        /// </summary>
        public ICommand OpenDialerCommand
        {
            get
            {
                return new Command(async (p) =>
                {
                    try
                    {
                        GoogleAnalytics.Current.Tracker.SendEvent("BrokerMenu View", "OpenDialerCommand");
                        PhoneDialer.Open(p.ToString());
                    }
                    catch (ArgumentNullException anEx)
                    {
                        Crashes.TrackError(anEx);
                    }
                    catch (FeatureNotSupportedException ex)
                    {
                        Crashes.TrackError(ex);
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                    }
                });
            }
        }

        /// <summary>
        /// The parameter text is appended after "mailto:" to form the URI; text that does not form
        /// a valid URI throws, and the error is only tracked.
        /// </summary>
        public ICommand OpenEmailCommand
        {
            get
            {
                return new Command(async (p) =>
                {
                    try
                    {
                        GoogleAnalytics.Current.Tracker.SendEvent("BrokerMenuView", "OpenEmailCommand");
                        Device.OpenUri(new Uri($"mailto:{p.ToString()}"));
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                    }
                });
            }
        }
        

        /// <summary>
        /// The logout URL is built before SessionManager.Instance.Reset, because it needs the
        /// access token that the reset may clear; stored user preferences are cleared before the
        /// session reset, and the login view then receives the URL.
        /// </summary>
        public ICommand LogoutCommand
        {
            get
            {
                return new Command(async () =>
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("BrokerMenuView", "LogoutCommand");
                    string logoutUrl = ConfigurationManager.LogoutEndpoint + "?id_token_hint=" + SessionManager.Instance.AuthenticationToken.AccessToken + "&post_logout_redirect_url=" + ConfigurationManager.AuthorizeEndpoint;
                    ConfigurationDatabase.Instance.ClearUserPreference(2);
                    SessionManager.Instance.Reset();
                    await Application.Current.MainPage.Navigation.PushAsync(new LoginView(new LoginViewModel(false, logoutUrl)));
                });
            }
        }

        /// <summary>
        /// Each key is tested in a separate if, so every comparison runs on each tap; the match is
        /// exact and case-sensitive, so "logOut" matches only with a capital O, an unknown key does
        /// nothing, and a null parameter throws and is tracked.
        /// </summary>
        public ICommand RedirectCommand
        {
            get
            {
                return new Command(async (param) =>
                {
                    try
                    {
                        GoogleAnalytics.Current.Tracker.SendEvent("BrokerMenuView", "RedirectCommand");
                        if (param.ToString() == "quickquote")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new NewQuoteView(new QuoteViewModel()));
                        }
                        if (param.ToString() == "providersearch")
                        {
                            ProviderSearchViewModel providerSearchView = new ProviderSearchViewModel();
                            providerSearchView.RedirectFromDashboard = true;
                            await Application.Current.MainPage.Navigation.PushAsync(new ProviderSearchView(providerSearchView));
                        }
                        if (param.ToString() == "underwritingcase")
                        {
                            // Sends the redirect before sliding the master page away, while the
                            // in-force branch sends them in the reverse order; both branches give
                            // the slide-off message the same "underwritingcase" text.
                            MessagingCenter.Send(new CommandMessage("underwritingcase"), "RedirectMessage");
                            MessagingCenter.Send(new CommandMessage("underwritingcase"), "SlideOffMasterPage");
                            await LoggerService.EventLog(BrokerLogEvent.UnderwriterCases);
                        }
                        if (param.ToString() == "inforcebusiness")
                        {
                            MessagingCenter.Send(new CommandMessage("underwritingcase"), "SlideOffMasterPage");
                            MessagingCenter.Send(new CommandMessage("inforcebusiness"), "RedirectMessage");
                            await LoggerService.EventLog(BrokerLogEvent.InforcePolicies);
                        }
                        if (param.ToString() == "ratetable")
                        {
                            // A configured address that is not a valid absolute URI makes the Uri
                            // constructor throw, and the catch below only tracks it; the same
                            // holds for each browser entry after this one.
                            await Application.Current.MainPage.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { 
                                BrowserSource = (new Uri(ConfigurationManager.RateTable)).ToString(), 
                                Title = "Rate Table"
                            }));
                        }
                        if (param.ToString() == "newhiresheet")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { 
                                BrowserSource = (new Uri(ConfigurationManager.NewHireworksheetURI)).ToString(),
                                Title = "New Hire WorkSheet"
                            }));
                        }
                        if (param.ToString() == "quotelite")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { 
                                BrowserSource = (new Uri(ConfigurationManager.QuoteLiteURI)).ToString(),
                                Title = "Quote Lite"
                            }));
                        }
                        if (param.ToString() == "california")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { 
                                BrowserSource = (new Uri(ConfigurationManager.CaliforniaForm)).ToString(),
                                Title = "California"
                            }));
                        }
                        if (param.ToString() == "nevada")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel { 
                                BrowserSource = (new Uri(ConfigurationManager.NevadaForm)).ToString(),
                                Title = "Nevada"
                            }));
                        }
                        if (param.ToString() == "notification")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new NotificationPage(new NotificationViewModel()));
                        }
                        if (param.ToString() == "support")
                        {
                            // Toggles the label: hiding also sets the opacity to 0, and showing
                            // only sets the visibility.
                            if (SupportLableVisible)
                            {
                                SupportLableVisible = false;
                                SupportLableOpacity = 0;
                            }
                            else
                            {
                                SupportLableVisible = true;
                            }
                        }
                        if (param.ToString() == "profile")
                        {
                            await Application.Current.MainPage.Navigation.PushAsync(new BrokerProfile(new BrokerProfileViewModel()));
                        }
                        if (param.ToString() == "requestservice")
                        {
                            // The answer is saved in the session before the check, so a failed
                            // eligibility call, which EligibleBroker turns into false, leads to
                            // the popup and leaves the session flag false.
                            bool EligibleBroker = await this.EligibleBroker();
                            SessionManager.Instance.IsEligibleBroker = EligibleBroker;
                            if (SessionManager.Instance.IsEligibleBroker)
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(new RequestServicePage(new RequestServiceViewModel()));
                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PushPopupAsync(new CustomMessagePopUp(), true);
                            }
                        }
                        if (param.ToString() == "logOut")
                        {
                            // Logout for this key is left to the "LogoutEvent" subscriber rather
                            // than to LogoutCommand.
                            MessagingCenter.Send(new CommandMessage(""), "LogoutEvent");
                        }
                    }
                    catch (Exception e)
                    {
                        Crashes.TrackError(e);
                    }
                });
            }
        }
        /// <summary>
        /// Any exception from creating the client or from the call is mapped to false, so callers
        /// cannot tell a refusal from a failed request.
        /// </summary>
        public async Task<bool> EligibleBroker()
        {
            try {
                SaleClient apiClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
                return await apiClient.IsEligibleBroker(SessionManager.Instance.OrionBrokerIds);
            } catch {
                return false;
            }
        }
        #endregion

        #region Constructor

        public BrokerMenuViewmodel()
        {
            // First and last names are joined with one space before FirstCharToUpper runs; a null
            // first name becomes empty text, so a last name of "Lee" gives " Lee".
            BrokerName = (SessionManager.Instance.FirstName + " " + SessionManager.Instance.LastName).FirstCharToUpper();
        }

        #endregion
    }
}
