/*
 * Runs sign-in through an OpenID Connect authorization-code flow shown in a web view, and offers a
 * fingerprint path that restores a stored login. StartFlow builds the authorize URL with a fresh
 * state value and shows the web view. NavigatingCommand receives web view URLs, checks the state
 * on the redirect, and hands the code to AuthorizationCallback. That method exchanges the code for
 * tokens and fetches user-info claims for SaveUserInfo. SaveUserInfo and RefreshToken both fill
 * SessionManager and App.UserId, look up the user record, and send "LoginSucceeded" through
 * MessagingCenter. IsWebViewVisible, IsButtonVisible and IsBusy switch the page between the web
 * view and the sign-in buttons, and most failure paths reset them to show the buttons.
 */
namespace GARVADEX.BrokerApp.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using IdentityModel;
    using IdentityModel.Client;
    using Newtonsoft.Json;
    using Plugin.Fingerprint;
    using Plugin.Fingerprint.Abstractions;
    using Plugin.GoogleAnalytics;
    using GARVADEX.BrokerApp.Configuration;
    using GARVADEX.BrokerApp.Configuration.Schema;
    using GARVADEX.BrokerApp.Infrastructure;
    using GARVADEX.BrokerApp.Models;
    using GARVADEX.BrokerApp.ServiceClients;
    using GARVADEX.BrokerApp.Views;
    using Xamarin.Forms;
    using XF.Material.Forms.UI.Dialogs;

    /// <summary>
    /// Login View Model.
    /// </summary>
    public class LoginViewModel : BaseViewModel, ITapLockMixin
    {
        private string imagesource = "GARVADEXLogo.png";
        private string bioMetricImageSource = "touchid.png";
        private bool _isWebViewVisible;
        /// <summary>
        /// Most paths here set this flag opposite to IsButtonVisible. The constructor, though, can
        /// show the web view while the buttons are still visible.
        /// </summary>
        public bool IsWebViewVisible
        {
            get { return _isWebViewVisible; }
            set { SetProperty(ref _isWebViewVisible, value); }
        }
        private bool isFaceLoginEnabled;

        /// <summary>
        /// Starts true, so a fresh instance shows the sign-in buttons.
        /// </summary>
        private bool _isButtonVisible = true;
        private bool _fromSnackBar = true;

        /// <summary>
        /// Cancel..
        /// </summary>
        private CancellationTokenSource _cancel;

        /// <summary>
        /// _authResponse.
        /// </summary>
        private AuthorizeResponse _authResponse;

        /// <summary>
        /// Current CSRFToken.
        /// </summary>
        private string _currentCSRFToken;

        /// <summary>
        /// Explicit interface implementation, so the mixin's state is reachable only through an
        /// ITapLockMixin reference.
        /// </summary>
        TapLockMixinVars ITapLockMixin.TapLockMixinVars { get; set; }

        public bool IsFaceLoginEnabled
        {
            get { return isFaceLoginEnabled; }
            set { SetProperty(ref isFaceLoginEnabled, value); }
        }


        /// <summary>
        /// Holds the URL for the web view: either the authorize URL built by StartFlow or the
        /// logout URL given to the constructor.
        /// </summary>
        private string _webViewSource;
        public string WebViewSource
        {
            get { return _webViewSource; }
            set { SetProperty(ref _webViewSource, value); }
        }

        /// <summary>
        /// Gets or sets the Imagesource property.
        /// </summary>
        public string Imagesource
        {
            get => imagesource;
            set => SetProperty(ref imagesource, value, propertyname: "Imagesource");
        }
        public string BioMetricImageSource
        {
            get => bioMetricImageSource;
            set => SetProperty(ref bioMetricImageSource, value, propertyname: "BioMetricImageSource");
        }
        private bool _isLblVisible;
        public bool IsLblVisible
        {
            get { return _isLblVisible; }
            set { SetProperty(ref _isLblVisible, value); }
        }
        public bool IsButtonVisible
        {

            get { return _isButtonVisible; }
            set { SetProperty(ref _isButtonVisible, value); }

        }
        /// <summary>
        /// Decides which branch LogoutCommand takes once the logout endpoint is reached.
        /// </summary>
        public bool FromSnackBar
        {
            get { return _fromSnackBar; }
            set { SetProperty(ref _fromSnackBar, value); }

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginViewModel"/> class.
        /// </summary>
        /// <param name="fromSnackBar">Whether the login was started from a snack bar.</param>
        /// <param name="logOutUrl">The logout URL.</param>
        public LoginViewModel(bool fromSnackBar = false, string logOutUrl = "")
        {
            FromSnackBar = fromSnackBar;

            // With a logout URL, the web view opens on it straight away, and LogoutCommand reacts
            // when navigation reaches the logout endpoint.
            if (!string.IsNullOrEmpty(logOutUrl))
            {
                WebViewSource = logOutUrl;
                this.IsWebViewVisible = true;
            }
        }

        /// <summary>
        /// Gets the login command.
        /// </summary>
        public ICommand LoginCommand => new Command(async () =>
        {
            // A new Command is built on each read of the property. StartFlow clears IsBusy again
            // once the authorize page is set as the source, and any exception is swallowed here.
            try
            {
                GoogleAnalytics.Current.Tracker.SendEvent("LoginView", "LoginCommand");
                IsBusy = true;
                await this.StartFlow();
            }
            catch { }
        });

        public ICommand backtoLoginCommand
        {
            get
            {
                // The analytics event is sent whenever this property is read, not when the command
                // runs. The two setters only switch back to the buttons and leave IsBusy as it is.
                GoogleAnalytics.Current.Tracker.SendEvent("LoginView", "backtoLoginCommand");
                return new Command(async () =>
                {
                    IsWebViewVisible = false;
                    IsButtonVisible = true;
                });
            }
        }

        /// <summary>
        /// Gets the register command.
        /// </summary>
        public ICommand RegisterCommand
        {
            get
            {
                // Sent when the property is read, as with backtoLoginCommand.
                GoogleAnalytics.Current.Tracker.SendEvent("LoginView", "RegisterCommand");
                return new Command(async () =>
                {
                    // The configured URL is parsed by Uri first, so a malformed value throws here
                    // and never reaches the browser page.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new
                InAppBrowserCode(new BrowserViewModel()
                    {
                        BrowserSource = new Uri(ConfigurationManager.RegisterUrl).ToString(),
                        Title = "Register"
                    }));
                });
            }
        }

        /// <summary>
        /// Gets the forgot password command.
        /// </summary>
        public ICommand ForgotPasswordCommand
        {
            get
            {
                GoogleAnalytics.Current.Tracker.SendEvent("LoginView", "ForgotPasswordCommand");
                return new Command(async () =>
                {
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new 
                InAppBrowserCode(new BrowserViewModel()
                    {
                        BrowserSource = new Uri(ConfigurationManager.ForgotPasswordUrl).ToString(),
                        Title = "Forgot Password"
                    }));
                });
            }
        }

        /// <summary>
        /// Get TouchLogin command.
        /// </summary>
        public ICommand TouchCommand => new Command(async () =>
        {
            // Unlike the Register and ForgotPassword commands, this event is sent when the command
            // actually runs.
            GoogleAnalytics.Current.Tracker.SendEvent("LoginView", "TouchCommand");
            try
            {
                // Exceptions from the fingerprint plugin or from RefreshToken are swallowed.
                await this.LoginViaTouch();
            }
            catch
            {

            }
        });

        /// <summary>
        /// Navigating to URL.
        /// </summary>
        /// <param name="Url">Url.</param>
        /// <returns>Task.</returns>
        public async Task NavigatingCommand(string Url)
        {
            try
            {
                // A substring match, so a URL matches as long as it contains the configured
                // redirect URI, whatever follows it. Other navigations, such as the login pages
                // themselves, pass through untouched.
                if (Url.Contains(ConfigurationManager.RedirectUri))
                {
                    IsBusy = true;
                    var redirectUrl = new Uri(Url).ToString();
                    // AuthorizeResponse splits the redirect's parameters into Values. The parsed
                    // response is kept in _authResponse.
                    this._authResponse = new AuthorizeResponse(redirectUrl);
                    var csrfToken = this._authResponse.Values["state"];
                    var tokenString = this._authResponse.Values["code"];

                    // The returned state has to match the value StartFlow created for this
                    // attempt; on a mismatch the method returns to the sign-in buttons without
                    // exchanging the code.
                    if (csrfToken != this._currentCSRFToken)
                    {
                        IsWebViewVisible = false;
                        IsButtonVisible = true;
                        IsBusy = false;
                        return;
                    }
                    // IsBusy stays set while the code is exchanged. Only the failure branches
                    // further down clear it.
                    await this.AuthorizationCallback(tokenString, csrfToken, null);
                }
            }
            catch
            {
                // A redirect without a state or code, such as an error from the identity server,
                // returns to the sign-in buttons.
                IsWebViewVisible = false;
                IsButtonVisible = true;
                IsBusy = false;
            }
        }

        public async Task LogoutCommand(string Url)
        {
            // Every other URL is ignored, so this method only reacts once the logout endpoint has
            // loaded.
            if (Url.Contains(ConfigurationManager.LogoutEndpoint))
            {
                if (!FromSnackBar)
                {
                    IsWebViewVisible =  false;
                    IsButtonVisible = true;
                }
                else
                {
                    // Waits 5000 ms, then StartFlow replaces WebViewSource with a new authorize
                    // URL, chaining the logout straight into a new sign-in.
                    await Task.Delay(5000);
                    await this.StartFlow();
                }
            }
        }

        /// <summary>
        /// LoginViaTouch..
        /// </summary>
        /// <returns>Task.</returns>
        public async Task LoginViaTouch()
        {
            // When no fingerprint support is available the method does nothing, and IsBusy is left
            // untouched.
            if (await CrossFingerprint.Current.IsAvailableAsync())
            {
                FingerprintAuthenticationResult authResult = await this.AuthenticateAsync("Touch");
                // IsBusy is set only after the prompt returns, whatever its result. Each branch
                // below decides whether it stays set.
                IsBusy = true;
                if (authResult.Authenticated)
                {
                    // Restores the stored login into the session, and IsBusy stays set on this
                    // path.
                    await RefreshToken();
                }
                else if (authResult.Status == FingerprintAuthenticationResultStatus.TooManyAttempts)
                {
                    IsBusy = false;
                    // state is true when the user used the action button.
                    var state = await MaterialDialog.Instance.SnackbarAsync(message: "Please retry or use your email and password to sign in",
                                           actionButtonText: "Okay");
                    if (state)
                    {
                        IsBusy = true;
                        // Hands the logout-and-login sequence to whichever subscriber handles
                        // "LogoutAndLogin".
                        MessagingCenter.Send(new CommandMessage(string.Empty), "LogoutAndLogin");
                    }
                }
                else
                {
                    // Covers cancellation and plain failed matches: the busy state is cleared and
                    // nothing else happens.
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// Authentcate..
        /// </summary>
        /// <param name="reason">Reason.</param>
        /// <param name="cancel">Cancel.</param>
        /// <param name="fallback">Falback.</param>
        /// <returns>FingerprintAuthenticationResult.</returns>
        private async Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason, string cancel = null, string fallback = null)
        {
            try
            {
                // A new source is created on each call and its token is passed to the prompt, so
                // cancelling _cancel aborts only the current prompt.
                this._cancel = new CancellationTokenSource();
                await CrossFingerprint.Current.IsAvailableAsync(false);
                var conf = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration(reason)
                {
                    CancelTitle = cancel,
                    FallbackTitle = fallback
                };
                return await CrossFingerprint.Current.AuthenticateAsync(conf, this._cancel.Token);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Start flow.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task StartFlow()
        {
            // RequestUrl.Create adds the dictionary entries to the authorize endpoint as query
            // parameters.
            var requestUrl = new RequestUrl(ConfigurationManager.AuthorizeEndpoint);

            var startUrl = requestUrl.Create(new Dictionary<string, string>
            {
                { "client_id", ConfigurationManager.ClientId },
                { "response_type", ConfigurationManager.ResponseType },
                { "scope", ConfigurationManager.Scopes },
                { "redirect_uri", ConfigurationManager.RedirectUri },
                { "nonce", Guid.NewGuid().ToString("N") },
            });

            // Kept for NavigatingCommand to compare against. Each call replaces it, so a redirect
            // from an earlier attempt's page fails the check. The "N" format gives 32 hex digits
            // with no hyphens.
            this._currentCSRFToken = Guid.NewGuid().ToString("N");

            // Appended separately. Since the value is only hex digits, it needs no escaping.
            startUrl += "&state=" + this._currentCSRFToken;

            // Logs the full authorize URL, together with the local time, to App Center.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Identity server URL:- " + startUrl + " " + DateTime.Now.ToString());

            WebViewSource = new Uri(startUrl).ToString();
            IsWebViewVisible = true;
            // A chained assignment: IsBusy is set to false, and IsButtonVisible takes that same
            // false.
            IsButtonVisible = IsBusy = false;
            // Tells subscribers, with an empty payload, that WebViewSource has changed.
            MessagingCenter.Send(new CommandMessage(string.Empty), "WebViewUrlEvent");
        }

        public async Task RefreshToken()
        {
            try
            {
                var client = new TokenClient(new System.Net.Http.HttpClient(), new TokenClientOptions { Address = ConfigurationManager.TokenEndpoint,
                                      ClientId = ConfigurationManager.ClientId,
                                       ClientSecret = ConfigurationManager.ClientSecret });

                // With no stored login nothing is restored, and no "LoginSucceeded" message is
                // sent.
                var login = ConfigurationDatabase.Instance.GetLogin();
                // Null when nothing is stored. In that case the block below is skipped and the
                // method ends quietly.
                var refreshToken = login?.RefreshToken;

                if (login != null)
                {
                    SessionManager.Instance.UserId = login.UserId;
                    App.UserId = login.UserId;
                    SessionManager.Instance.Username = login.Username;
                    SessionManager.Instance.FirstName = login.FirstName;
                    SessionManager.Instance.LastName = login.LastName;
                    // This token gets only the access and refresh tokens; no expiry is restored.
                    SessionManager.Instance.AuthenticationToken = new AuthenticationToken();

                    SessionManager.Instance.AuthenticationToken.AccessToken = login.AccessToken;
                    SessionManager.Instance.AuthenticationToken.RefreshToken = refreshToken;

                    // GetUserByid reads SessionManager.Instance.UserId, so UserId has to be set
                    // above first.
                    var userModel = await GetUserByid();
                    // GetUserByid returns null only when the lookup yields no record. On an
                    // exception it returns an empty UserModel, which passes this check and copies
                    // default values.
                    if (userModel != null)
                    {
                        SessionManager.Instance.PhoneNumber = userModel.Phone;
                        SessionManager.Instance.LicenseStateID = userModel.StateId;
                    }
                    MessagingCenter.Send(new CommandMessage("Success"), "LoginSucceeded");
                }
            }
            catch { }
        }

        private async Task ValidateResponseAndSignInAsync(TokenClient client, string code)
        {
            try
            {
                var claims = new List<System.Security.Claims.Claim>();
                // Exchanges the code at the token endpoint. The redirect URI sent here matches the
                // one StartFlow put in the authorize request, as OAuth requires.
                var response = await client.RequestAuthorizationCodeTokenAsync(code, ConfigurationManager.RedirectUri);

                // The presence of an ID token is taken as success. A failed exchange has none and
                // falls to the else branch.
                if (!string.IsNullOrEmpty(response.IdentityToken))
                {
                    var userInfoClaims = await this.GetUserInfoClaimsAsync(response.AccessToken);
                    claims.AddRange(userInfoClaims);

                    claims.Add(new System.Security.Claims.Claim("access_token", response.AccessToken));
                    claims.Add(new System.Security.Claims.Claim("id_token", response.IdentityToken));
                    // Current epoch seconds plus ExpiresIn; for example, an ExpiresIn of 3600
                    // gives a time one hour from now, stored as text.
                    claims.Add(new System.Security.Claims.Claim("expires_at", (DateTime.UtcNow.ToEpochTime() + response.ExpiresIn).ToDateTimeFromEpoch().ToString()));
                    // Only the user-info claims are passed on; SaveUserInfo reads them by
                    // position.
                    await SaveUserInfo(response, userInfoClaims.ToList());
                }
                else
                {
                    IsWebViewVisible = false;
                    IsButtonVisible = true;
                    IsBusy = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// GetUserInfoClaimsAsync.
        /// </summary>
        /// <param name="token">Token.</param>
        /// <returns>IEnumerable.</returns>
        private async Task<IEnumerable<System.Security.Claims.Claim>> GetUserInfoClaimsAsync(string token)
        {
            try
            {
                var userInfoClient = new System.Net.Http.HttpClient();

                // The configured endpoint is parsed through Uri first, so a malformed value throws
                // and goes to the catch.
                var response = await userInfoClient.GetUserInfoAsync(new UserInfoRequest { Address = new Uri(ConfigurationManager.UserInfoEndpoint).ToString(), Token = token });
                var claims = new List<System.Security.Claims.Claim>();
                if (!response.IsError)
                {
                    // Each claim is rebuilt with the source Type as its type and Value as its
                    // value.
                    response.Claims.ToList().ForEach(ui => claims.Add(new System.Security.Claims.Claim(ui.Type, ui.Value)));
                }

                // An error response returns an empty list. SaveUserInfo's first index then throws,
                // and the page returns to the sign-in buttons.
                return claims;
            }
            catch
            {
                return new List<System.Security.Claims.Claim>();
            }
        }

        /// <summary>
        /// OnAuthorizationCallback.
        /// </summary>
        /// <param name="code">Code.</param>
        /// <param name="state">State.</param>
        /// <param name="error">Error.</param>
        /// <returns>Task.</returns>
        public async Task AuthorizationCallback(string code, string state, string error)
        {
            // Builds a token client with the configured client credentials and passes only the
            // code on. Failures are handled inside ValidateResponseAndSignInAsync.
            var client = new TokenClient(new System.Net.Http.HttpClient(), new TokenClientOptions { Address = ConfigurationManager.TokenEndpoint, ClientId = ConfigurationManager.ClientId, ClientSecret = ConfigurationManager.ClientSecret });

            await this.ValidateResponseAndSignInAsync(client, code);
        }

        /// <summary>
        /// GetUserByid.
        /// </summary>
        /// <returns>UserModel.</returns>
        public async Task<UserModel> GetUserByid()
        {

            try
            {
                var userClient = new UserClient(ConfigurationManager.BrokerliteAPI);

                // Looks the user up by the UserId already in the session, so callers must set it
                // first.
                var userDetail = await userClient.GetUserByid(SessionManager.Instance.UserId);

                // Gives null when the service returns no records.
                return userDetail.FirstOrDefault();
            }
            catch
            {
                // On any exception, an empty model is returned instead of null.
                return new UserModel();
            }

        }

        /// <summary>
        /// Save User Info.
        /// </summary>
        /// <param name="response">Response.</param>
        /// <param name="userInfo">userInfo.</param>
        /// <returns>Task.</returns>
        public async Task SaveUserInfo(TokenResponse response, List<System.Security.Claims.Claim> userInfo)
        {
            try
            {
                // Claims are read by position, so the user-info endpoint must return at least five
                // claims in this order: name, first name, last name, username, numeric user id.
                // Fewer claims or a non-numeric id throws, and the catch returns to the sign-in
                // buttons.
                var login = new Login();

                login.Name = userInfo[0].Value;
                login.FirstName = userInfo[1].Value;
                login.LastName = userInfo[2].Value;
                login.Username = userInfo[3].Value;
                login.UserId = Convert.ToInt32(userInfo[4].Value);
                login.AccessToken = response.AccessToken;
                // A blank refresh token is not stored, so the stored login keeps its default
                // value.
                if (!string.IsNullOrWhiteSpace(response.RefreshToken))
                {
                    login.RefreshToken = response.RefreshToken;
                }

                // Persisted so that RefreshToken can later restore this login after a fingerprint
                // match.
                ConfigurationDatabase.Instance.SaveLogin(login);

                SessionManager.Instance.UserId = login.UserId;
                App.UserId = login.UserId;
                SessionManager.Instance.Username = login.Username;
                SessionManager.Instance.FirstName = login.FirstName;
                SessionManager.Instance.LastName = login.LastName;

                SessionManager.Instance.AuthenticationToken = new AuthenticationToken();

                SessionManager.Instance.AuthenticationToken.AccessToken = login.AccessToken;
                SessionManager.Instance.AuthenticationToken.ExpiresIn = response.ExpiresIn;
                SessionManager.Instance.AuthenticationToken.TokenType = response.TokenType;
                // The same arithmetic as the expires_at claim; for example, an ExpiresIn of 3600
                // gives a UTC time one hour ahead.
                SessionManager.Instance.AuthenticationToken.ExpirationDate = (DateTime.UtcNow.ToEpochTime() + response.ExpiresIn).ToDateTimeFromEpoch();

                // The session takes the response's refresh token as it is, even when blank, unlike
                // the stored login above.
                SessionManager.Instance.AuthenticationToken.RefreshToken = response.RefreshToken;

                // Called only after UserId is set above, because GetUserByid looks the user up by
                // it.
                var userModel = await GetUserByid();
                if (userModel != null)
                {
                    SessionManager.Instance.PhoneNumber = userModel.Phone;
                    SessionManager.Instance.LicenseStateID = userModel.StateId;
                }
                // IsButtonVisible and IsBusy are left unchanged here; what happens next is up to
                // the "LoginSucceeded" subscriber.
                this.IsWebViewVisible = false;
                MessagingCenter.Send(new CommandMessage("Success"), "LoginSucceeded");
            }
            catch (Exception)
            {
                IsWebViewVisible = false;
                IsButtonVisible = true;
                IsBusy = false;
            }
        }
    }

}
