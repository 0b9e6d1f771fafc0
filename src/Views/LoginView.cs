/*
 * Builds the login page in code and drives it through LoginViewModel. Native sign-in controls and
 * a hidden embedded web view are bound to view model flags, so the view model switches between the
 * two modes by setting IsButtonVisible and IsWebViewVisible. The view model reports outcomes
 * through MessagingCenter messages; OnAppearing subscribes to them and OnDisappearing removes each
 * subscription. Each message leads to a navigation step: opening the menu after sign-in, opening
 * the register or forgot-password pages, or logging out and showing a fresh modal login.
 * OnAppearing also checks biometric support, picks the matching icon, and starts touch login by
 * itself when a thumbprint preference is saved.
 */
namespace GARVADEX.BrokerApp.Views
{
    using Plugin.Fingerprint;
    using Plugin.Fingerprint.Abstractions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GARVADEX.BrokerApp.Configuration;
    using GARVADEX.BrokerApp.Configuration.Schema;
    using GARVADEX.BrokerApp.Control;
    using GARVADEX.BrokerApp.Infrastructure;
    using GARVADEX.BrokerApp.Interfaces;
    using GARVADEX.BrokerApp.Models;
    using GARVADEX.BrokerApp.ViewModel;
    using GARVADEX.BrokerApp.Views.Components;
    using GARVADEX.BrokerApp.Views.Menu;
    using Xamarin.Forms;
    using Plugin.GoogleAnalytics;
    using System.Threading.Tasks;

    public class LoginView : ContentPage
    {
        #region Contructor

        /// <summary>
        /// The view model is shared three ways: as the binding context, passed directly to the web
        /// view, and set directly by OnAppearing and the navigation methods.
        /// </summary>
        private LoginViewModel _viewModel;
        /// <summary>
        /// Records a screen view and hides the navigation bar, so the page's only back control is
        /// the image inside the title layout.
        /// </summary>
        public LoginView(LoginViewModel viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("LoginView");
            this._viewModel = viewModel;

            this.BindingContext = this._viewModel;

            NavigationPage.SetHasNavigationBar(this, false);

            this.InitializeComponents();
            this.BackgroundColor = ConfigurationManager.BackgroundColor;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Most elements bind IsVisible to IsButtonVisible, while the title layout and web view
        /// bind to IsWebViewVisible. Setting one flag true and the other false shows one mode at a
        /// time.
        /// </summary>
        private void InitializeComponents()
        {
            var imageobj = new Image
            {
                IsVisible = true,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(4, 0),
                HeightRequest = 100
            };

            // The logo source comes from the view model's Imagesource property and hides together
            // with the native controls.
            imageobj.SetBinding(Image.SourceProperty, "Imagesource");
            imageobj.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");

            var stackList = new List<string>();
            stackList.Add("loginbutton");

            //sign in button
            var signInBtn = new BrokerButton("Sign In", "LoginCommand")
            {
                IsVisible = true,
                TextColor = ConfigurationManager.LableDark,
                BackgroundColor = ConfigurationManager.BackgroundColorGreen,
                BorderWidth = 0,
                CornerRadius = 22,
                FontSize = 24,
                Padding = new Thickness(5),
                StyleClass = new List<string> { "loginbutton", "trans1" }
            };

            // The initial IsVisible = true only holds until the binding applies the view model's
            // value.
            signInBtn.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");

            // forgot btn

            var forgotPasswordButton = new BrokerButton("Forgot Password", "ForgotPasswordCommand")
            {
                IsVisible = true,
                TextColor = Color.Black,
                BackgroundColor = Color.Transparent,
                FontSize = 18,
                FontAttributes = FontAttributes.None
            };
            forgotPasswordButton.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");



            // initialize face id button
            var imageBtn = new Image
            {
                Margin = new Thickness(4, 0),
                HeightRequest = 60,
                WidthRequest = 60

            };

            // The icon depends on the authentication type found in OnAppearing: faceid.png for
            // Face and touchid.png for Fingerprint.
            imageBtn.SetBinding(Image.SourceProperty, "BioMetricImageSource");
            // The icon's own visibility follows IsTouchSupported, while its parent layout follows
            // IsButtonVisible. It therefore shows only when both are true; for example, it stays
            // hidden during web login even on a capable device.
            imageBtn.SetBinding(VisualElement.IsVisibleProperty, "IsTouchSupported");

            // An Image has no Command property, so a tap gesture bound to TouchCommand makes the
            // icon act as a button.
            var imgTabGesture = new TapGestureRecognizer();
            imgTabGesture.SetBinding(TapGestureRecognizer.CommandProperty, "TouchCommand");
            imageBtn.GestureRecognizers.Add(imgTabGesture);

            var biometricIconStackLayout = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 30),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,
                Children = {
                    imageBtn
                }

            };
            biometricIconStackLayout.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");


            var registerLabel = new BrokerLabel("Not a Lakeview broker?\nRegister today using your email address\nand license number")
            {
                TextColor = ConfigurationManager.LableDark
            };
            registerLabel.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");

            // This button has no visibility binding of its own; it hides when the frame holding it
            // is hidden.
            var registerBtn = new BrokerButton("Register Today", "RegisterCommand")
            {
                IsVisible = true,
                BackgroundColor = Color.FromHex("#45525E"),
                TextColor = Color.White,
                FontSize = 24,
                CornerRadius = 22
            };

            var labelRegStackLayout1 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    registerLabel,
                    registerBtn
                }

            };
            labelRegStackLayout1.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");


            // The frame holds the register label and button in a padded horizontal row. The
            // frame's own binding hides the whole register area while the web view is shown.
            var frame = new Frame
            {
                BackgroundColor = Color.FromHex("#E6E6E6"),
                Padding = new Thickness(0, 0, 0, 0),
                HasShadow = false,
                Content = new StackLayout
                {
                    Children = {
                        new StackLayout
                        {
                           Padding = new Thickness(30, 8, 30, 60),
                            Orientation = StackOrientation.Horizontal,
                            Children = {
                                    registerLabel,
                                    registerBtn
                                }

                        }
                        }
                }
            };
            frame.SetBinding(VisualElement.IsVisibleProperty, "IsButtonVisible");

            var backButton = new Image
            {
                Source = ConfigurationManager.BackButton,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // The back image is placed inside the title bar, and the title text reads "Login".
            var titleLayout = new TitleLayout("Login", backButton, 38, 40);
            var imgTabBackBtnGesture = new TapGestureRecognizer();
            // The tap runs backtoLoginCommand. The title bar binds to IsWebViewVisible, so this
            // back control exists only while the web login is shown.
            imgTabBackBtnGesture.SetBinding(TapGestureRecognizer.CommandProperty, "backtoLoginCommand");
            backButton.GestureRecognizers.Add(imgTabBackBtnGesture);
            titleLayout.SetBinding(VisualElement.IsVisibleProperty, "IsWebViewVisible");

            // The web view gets the view model directly as well as through bindings. Its address
            // is bound from WebViewSource to both the custom Url property and the standard Source
            // property.
            var webview = new MvvmWebView(this._viewModel);

            webview.SetBinding(MyWebView.UrlProperty, "WebViewSource");
            // It starts hidden, and the binding below takes over once the view model sets
            // IsWebViewVisible.
            webview.IsVisible = false;
            webview.VerticalOptions = LayoutOptions.FillAndExpand;
            webview.SetBinding(VisualElement.IsVisibleProperty, "IsWebViewVisible");
            webview.SetBinding(WebView.SourceProperty, "WebViewSource");

            // These are size requests only; the FillAndExpand option set above still lets the
            // layout decide the final height.
            webview.HeightRequest = 600;
            webview.WidthRequest = 1000;

            //****Fingerprint success lbl
            var fingerPrintLbl = new Label
            {
                BackgroundColor = Color.Green,
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Text = "",
                FontFamily = "Verdana",
                FontSize = 14,
                IsVisible = false
            };

            fingerPrintLbl.SetBinding(Label.TextProperty, "LblText");
            fingerPrintLbl.SetBinding(VisualElement.IsVisibleProperty, "IsLblVisible");

            // In order: the web view, the logo, the sign-in row, the forgot-password row and the
            // biometric row. Hidden children take no space, so each mode shows only its own part.
            var headerStackLayout = new StackLayout
            {
                Padding = new Thickness(30, 70, 30, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 15,

                Children = {
                    webview,
                    imageobj,
                    new StackLayout
                {
                    Orientation=StackOrientation.Horizontal,
                    Padding=new Thickness(0,40,0,0),
                    Children= {
                       signInBtn
                    }

                },

                    new StackLayout
                {
                    Orientation=StackOrientation.Horizontal,
                     Padding=new Thickness(0,0,0,40),
                    Children= {
                     forgotPasswordButton
                    }

                },
                biometricIconStackLayout,
                }

            };

            // The title bar sits on top and the header row expands from the start. The register
            // frame is in an EndAndExpand row, which pushes it toward the bottom.
            StackLayout stck = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    titleLayout,
                    new StackLayout{
                Orientation=StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = {
                    headerStackLayout
                }
               },
                new StackLayout{
                Orientation=StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = {
                    frame
                }
               }
                }
               
            };

            
            // A vertical scroll view keeps every control reachable when the screen is shorter than
            // the form.
            var scrollview = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = stck
            };

            var baseStackLayout = new StackLayout()
            {
                Children =
                {
                    scrollview
                }
            };

            // The layout is wrapped by ComponentHelper.AddLoadingIndicator, and the result becomes
            // the page content.
            this.Content = ComponentHelper.AddLoadingIndicator(baseStackLayout, false);

        }


        /// <summary>
        /// Runs when the view model sends the LoginSucceeded message. The busy flag is cleared
        /// before any navigation, so it is reset even if a later await fails.
        /// </summary>
        private async void LoginSucceeded()
        {
            this._viewModel.IsBusy = false;
            // The menu is pushed onto the app's stack, so the login page stays beneath it until
            // Logout clears the stack. A login page shown modally, for a fresh sign-in, then
            // closes over the menu.
            await Application.Current.MainPage.Navigation.PushAsync(new BrokerMenu(new BrokerMenuViewmodel()));
            // The page pops itself only when it sits on the modal stack. A login page in the
            // normal stack stays where it is.
            if (this.Navigation.ModalStack.Contains(this))
            {
                await this.Navigation.PopModalAsync();
            }
        }

        /// <summary>
        /// Opens the registration page modally in the in-app browser. new Uri parses the configured
        /// RegisterUrl first, so a malformed value throws here instead of reaching the browser.
        /// </summary>
        private async void RegisterEvent()
        {

            await this.Navigation.PushModalAsync(new InAppBrowserCode(new BrowserViewModel
            {
                BrowserSource = new Uri(ConfigurationManager.RegisterUrl).ToString(),
                Title = "Register"
            }));
        }

        /// <summary>
        /// Unlike registration, this page is pushed onto the normal stack, so the user can go back
        /// to the login form.
        /// </summary>
        private async void ForgotPasswordEvent()
        {
            await this.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel
            {
                BrowserSource = new Uri(ConfigurationManager.ForgotPasswordUrl).ToString(),
                Title = "Forgot Password"
            }));
        }

        /// <summary>
        /// Builds the end-session address, then empties the navigation stack and clears the
        /// thumbprint preference. It then resets the session and shows a new modal login page that
        /// is given the address.
        /// </summary>
        private async Task Logout()
        {
            // With no token the conditional access gives null and the hint is left empty in the
            // query string. The address then looks like
            // LogoutEndpoint?id_token_hint=abc&post_logout_redirect_uri=AuthorizeEndpoint, with
            // both values escaped.
            var idTokenHint = SessionManager.Instance.AuthenticationToken?.ToString();
            // The address is built before SessionManager.Instance.Reset() runs further down, so
            // the hint uses the token held at the start of logout.
            var endSessionEndpoint =
                $"{ConfigurationManager.LogoutEndpoint}?id_token_hint={Uri.EscapeDataString(idTokenHint ?? "")}&post_logout_redirect_uri={Uri.EscapeDataString(ConfigurationManager.AuthorizeEndpoint)}";


            // The stack is copied into a list first because RemovePage changes NavigationStack,
            // and removing pages while enumerating the live collection would break the loop. This
            // page is left out: the page on display cannot be removed.
            var naviPages = this.Navigation.NavigationStack.Where(page => page != this).ToList();
            foreach (var element in naviPages)
            {
                this.Navigation.RemovePage(element);
            }
            // OnAppearing starts LoginViaTouch only when this preference is found. Clearing it
            // stops the new login page from starting biometric login by itself after logout.
            ConfigurationDatabase.Instance.ClearUserPreference((int)LoginPreference.ThumbPrintPreference);
            SessionManager.Instance.Reset();
            // The new page gets a new view model built with the end-session address, and it
            // subscribes to the messages itself when it appears.
            await this.Navigation.PushModalAsync(new LoginView(new LoginViewModel(true, endSessionEndpoint)));

        }


        #endregion

        private void OnMessageReceived(object sender, string msg)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        #region OVERRIDE

        /// <summary>
        /// The override is async void because it awaits the fingerprint plugin. The flag resets and
        /// subscriptions run before the first await, so they are in place by the time the page is
        /// shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Each time the page appears it switches back to the native controls and hides the
            // embedded web login. IsWebViewVisible is a view model property that drives the title
            // bar and the web view, and IsButtonVisible drives the buttons and the register frame.
            this._viewModel.IsWebViewVisible = false;
            this._viewModel.IsButtonVisible = true;
            // Every subscription uses this page as the subscriber, so OnDisappearing can remove
            // each one by key. A page that is not on screen then no longer reacts to login
            // messages.
            MessagingCenter.Subscribe<object, String>(this, ConfigurationManager.PushNotificationKey, (sender, arg) =>
            {
                this.OnMessageReceived(sender, arg);
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "LoginSucceeded", (commandMessage) =>
            {
                this.LoginSucceeded();
            });


            // The lambda awaits Logout, so its steps run in order within this handler.
            MessagingCenter.Subscribe<CommandMessage>(this, "LogoutAndLogin", async (commandMessage) =>
            {
                await this.Logout();
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "RegisterEvent", (commandMessage) =>
            {
                this.RegisterEvent();
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "ForgotPasswordEvent", (commandMessage) =>
            {
                this.ForgotPasswordEvent();
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "WebViewUrlEvent", (commandMessage) =>
            {
            });

         
            // The result is stored in IsTouchSupported, which also sets the biometric icon's
            // visibility through its binding.
            this._viewModel.IsTouchSupported = await CrossFingerprint.Current.IsAvailableAsync(false);

         


            if (this._viewModel.IsTouchSupported)
            {
                // Only Face and Fingerprint set a type and an icon. Any other result leaves
                // AuthType and BioMetricImageSource as they were.
                var authType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

                //need to set the image here
                if (authType == AuthenticationType.Face)
                {
                    this._viewModel.AuthType = AuthenticationType.Face;
                    this._viewModel.BioMetricImageSource = "faceid.png";
                }
                else if (authType == AuthenticationType.Fingerprint)
                {
                    this._viewModel.AuthType = AuthenticationType.Fingerprint;
                    this._viewModel.BioMetricImageSource = "touchid.png";
                }


            }

            //Check and setting for fingerprint subscribe
            var userLoginPreference = ConfigurationDatabase.Instance.GetUserLoginPreferences();
          
            // Worked case: touch is supported, IsFaceLoginEnabled is false, and the list holds an
            // entry whose LoginPreferenceId equals ThumbPrintPreference, so LoginViaTouch is
            // awaited. An empty list skips the check entirely. A list without that entry skips the
            // touch login.
            if (this._viewModel.IsTouchSupported && !this._viewModel.IsFaceLoginEnabled && userLoginPreference.Count > 0)
            {
                var fingerprintPreference = (int)LoginPreference.ThumbPrintPreference;
                if (userLoginPreference.Where(k => k.LoginPreferenceId == fingerprintPreference).FirstOrDefault() != null)
                {
                    await this._viewModel.LoginViaTouch();
                }

            }

        }
        /// <summary>
        /// Removes every subscription that OnAppearing made, using the same keys and message types.
        /// Each Unsubscribe must match its Subscribe type arguments, or the handler stays
        /// registered.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<CommandMessage>(this, "LoginSucceeded");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "LogoutAndLogin");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "RegisterEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "ForgotPasswordEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "WebViewUrlEvent");
            MessagingCenter.Unsubscribe<object, String>(this, ConfigurationManager.PushNotificationKey);

        }

        /// <summary>
        /// Returning true marks the back press as handled, so this page is never popped. On Android
        /// the app is closed through the IAndroidMethods service; on other platforms nothing else
        /// happens.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            if (Device.OS == TargetPlatform.Android)
            {
                var androidMethods = DependencyService.Get<IAndroidMethods>();
                androidMethods.CloseApp();
            }
            return true;
        }

        #endregion
    }
}
