/*
 * A tabbed home page built on PXTabsView: the Home tab hosts the dashboard, and two more tabs act
 * as buttons that push the quote and provider search pages. On each appearance it removes
 * LoginView pages from the navigation stack, selects Home, re-subscribes to MessagingCenter
 * messages and shows the login greeting. When HasLoaded is false, it first caches SIC codes,
 * postal codes and carrier networks in ConfigurationDatabase, stores broker IDs in SessionManager
 * and loads dashboard details. OnDisappearing removes the subscriptions, so InitializeEvents must
 * run on every OnAppearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.ProXamTabs.Shared;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Interfaces;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views.Components
{
    public class TabsPage : ContentPage
    {              
        /// <summary>
        /// Shared with the Home tab's DashboardViewPage and used as BindingContext; its HasClicked,
        /// HasLoaded and IsBusy flags coordinate navigation and the one-time load.
        /// </summary>
        DashboardViewModel _viewModel;
        /// <summary>
        /// Kept as a field so ResetTabs can reach the tab list on each OnAppearing.
        /// </summary>
        PXTabsView tabsView;

        /// <summary>
        /// Marks the view model busy before any loading starts; OnAppearing clears IsBusy only
        /// after loading and the biometric prompt finish. Title is read from BrokerName once, here.
        /// </summary>
        public TabsPage(DashboardViewModel viewModel)
        {
            this.BackgroundColor = ConfigurationManager.BackgroundColor;
            _viewModel = viewModel;
            this.BindingContext = _viewModel;
            Title = _viewModel.BrokerName;
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel.IsBusy = true;
            // SetTabs runs inside this initializer after _viewModel is assigned, which matters
            // because the Home tab's DashboardViewPage is built with _viewModel.
            tabsView = new PXTabsView
            {
                TabSelectedCommand = new Command<PXTab>(TabSelected), 
                Tabs = SetTabs(),
                BackgroundColor = Color.White,
                SliderColor=Color.White,
                IsBorderOnBottom = false,
                IsBorderVisible = false,
                IsSliderOnBottom = false,
                IsSliderVisible = false,
                IsTabBarOnTop = false,
            };  
            
            this.Content = tabsView;
        }

        /// <summary>
        /// Any tab tap resets the dashboard so neither the underwriting nor the inforce list is
        /// shown, and it sends ToggleNavBar with true, which the InitializeEvents handler turns
        /// into a visible navigation bar. Tabs 2 and 3 hold empty ContentViews, so tapping them
        /// only pushes a full page; tab 1 performs just the reset.
        /// </summary>
        void TabSelected(PXTab tab)
        {
            _viewModel.ShowDashboard = true;
            _viewModel.ShowUnderwritingCases = _viewModel.ShowInforceBusiness = false;
            MessagingCenter.Send(new CommandMessage("Success", true), "ToggleNavBar");
            if (tab.TabId == 2)
            {
                Navigation.PushAsync(new NewQuoteView(new QuoteViewModel()));
            }
            if (tab.TabId == 3)
            {
                // RedirectFromDashboard is set before the view is built, since ProviderSearchView
                // receives the view model in its constructor.
                ProviderSearchViewModel _vm = new ProviderSearchViewModel();
                _vm.RedirectFromDashboard = true;
                Navigation.PushAsync(new ProviderSearchView(_vm));
            }
        }

        /// <summary>
        /// The IDs 1 to 3 are the values TabSelected tests, and ResetTabs relies on Home being
        /// first in this list.
        /// </summary>
        List<PXTab> SetTabs()
        {
            return new List<PXTab>()
            {   
                CreateTab(1, new DashboardViewPage(_viewModel), "Home", "baselinehomeselected.png",
                    "baselinehome.png", Color.Gray, Color.Gray),
                CreateTab(2, new ContentView(), "Quick Quote", "baselinestarsselected.png",
                    "baselinestars.png", Color.Gray, Color.Gray),
                CreateTab(3, new ContentView(), "Provider Search", "baselinebusinesscenterselected.png",
                    "baselinebusinesscenter.png", Color.Gray, Color.Gray)                
            };
        }

        /// <summary>
        /// Every tab gets the same fixed text size 12, image size 24, padding 5, blue badge colour
        /// and white background; only the ID, content, label, images and colours differ per call.
        /// </summary>
        PXTab CreateTab(int id, View view, string text, string selectedImage, string unselectedImage, Color selectedColor, Color unselectedColor, int badgeCount = 0)
        {
            return new PXTab()
            { 
                TabId = id,
                TabView = view,
                Text = text,
                SelectedImage = selectedImage,
                UnselectedImage = unselectedImage,                
                SelectedColor = selectedColor,
                UnSelectedColor = unselectedColor,
                TextSize = 12,
                ImageSize = 24,
                BadgeCount = 0,
                BadgeColor = Color.Blue,
                TabPadding = 5,                
                BackgroundColor=Color.White
            };
        }

        /// <summary>
        /// Runs when the TouchNoSupported message arrives and shows the message's text as the alert
        /// body.
        /// </summary>
        async void TouchNoSupported(string reason)
        {
            await DisplayAlert("Touch not supported", reason, "OK");
        }

        /// <summary>
        /// The HasClicked guard stops repeated newQuoteEvent messages from stacking several modal
        /// quote pages. OnAppearing sets HasClicked back to false, so the guard opens again once
        /// this page is shown again.
        /// </summary>
        private async Task newQuoteEvent()
        {
            if (!_viewModel.HasClicked)
            {
                _viewModel.IsBusy = false;
                _viewModel.IsButtonEnabled = true;
                _viewModel.HasClicked = true;
                await Navigation.PushModalAsync(new NewQuoteView(new QuoteViewModel()));
            }
        }

        /// <summary>
        /// Uses the same HasClicked guard as newQuoteEvent, but opens provider search modally with
        /// RedirectFromDashboard set.
        /// </summary>
        private async void ProviderSearch()
        {
            if (!_viewModel.HasClicked)
            {
                _viewModel.IsButtonEnabled = true;
                ProviderSearchViewModel _vm = new ProviderSearchViewModel();
                _vm.RedirectFromDashboard = true;
                _viewModel.HasClicked = true;
                await Navigation.PushModalAsync(new ProviderSearchView(_vm));
            }

        }

        /// <summary>
        /// Offers biometric login only when touch login is not enabled, the device supports it and
        /// SessionManager's DisableBiometricAuth is false. That flag is set to true before the
        /// sheet appears, so the offer is made at most once per session, even if the user picks
        /// Cancel.
        /// </summary>
        public async Task DisplayActionSheetAsync()
        {
            if (!_viewModel.IsTouchEnabled && _viewModel.IsTouchSupported && !SessionManager.Instance.DisableBiometricAuth)
            {
                SessionManager.Instance.DisableBiometricAuth = true;
                string result;
                // Any authentication type other than Fingerprint gets the Face ID wording.
                _viewModel.AuthType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                if (_viewModel.AuthType == AuthenticationType.Fingerprint)
                    result = "Tap here to Enable Fingerprint";
                else
                    result = "Tap here to Enable Face ID";

                var action = await DisplayActionSheet(null, "Cancel", null, result);
                // The action sheet returns the text of the pressed button, so the result is
                // compared with both labels; Cancel matches neither and does nothing.
                if (action == "Tap here to Enable Fingerprint" || action == "Tap here to Enable Face ID")
                {
                    await _viewModel.EnableTouch(true);
                }
            }
        }

        /// <summary>
        /// Looks up the broker records for the session's UserId through the Brokerlite API.
        /// </summary>
        public async Task<List<BrokerUserModel>> GetBrokersByUserid()
        {
            UserClient _userClient = new UserClient(ConfigurationManager.BrokerliteAPI);
            return await _userClient.GetBrokersByUserid(SessionManager.Instance.UserId);
        }

        /// <summary>
        /// An async void override that nothing awaits, so the try block catches every exception and
        /// reports it with Crashes.TrackError. If a step throws, IsBusy is not cleared.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Takes the login screen out of the back stack behind this page.
                foreach (var page in Navigation.NavigationStack)
                {
                    if (page.GetType().Name == "LoginView")
                    {
                        Navigation.RemovePage(page);
                    }
                }
                // ResetTabs reselects Home, InitializeEvents restores the subscriptions that
                // OnDisappearing removed, and resetting HasClicked lets the modal quote and
                // provider search handlers open a page again.
                ResetTabs();
                InitializeEvents();
                _viewModel.HasClicked = false;
                _viewModel.GetPreferenceById(SessionManager.Instance.UserId);
                _viewModel.IsTouchSupported = await CrossFingerprint.Current.IsAvailableAsync(false);
                // The heavy load runs once per view model. Later appearances skip straight to the
                // greeting and the biometric offer, because HasLoaded is set after the dashboard
                // details load.
                if (!_viewModel.HasLoaded)
                {
                    // Each reference-data helper checks the local database first and calls its API
                    // only when nothing is stored.
                    await _viewModel.GetAgenciesByUserId();
                    await GetSICCodes();
                    await GetPostalCodes();
                    await GetCarrierNetworks();
                    await _viewModel.GetAllCarrierLogos();
                    var brokers = await GetBrokersByUserid();
                    if (brokers != null && brokers.Count > 0)
                    {
                        // Builds comma-terminated ID lists; for example, brokers with Orion IDs 12
                        // and 34 give "12,34," including the trailing comma. That Orion list is
                        // what GetDashboardDetails receives.
                        string orionBrokerIds = string.Empty;
                        string brokerIds = string.Empty;
                        foreach (var item in brokers)
                        {
                            orionBrokerIds += item.Orionbrokerid.ToString() + ",";
                            brokerIds += item.BrokerId.ToString() + ",";
                        }
                        SessionManager.Instance.OrionBrokerIds = orionBrokerIds;
                        SessionManager.Instance.BrokerIds = brokerIds;
                        if (!_viewModel.HasLoaded)
                        {
                            await _viewModel.GetDashboardDetails(orionBrokerIds);
                        }
                        _viewModel.HasLoaded = true;
                    }
                    else
                    {
                        // With no brokers the dashboard loads with an empty ID list, and HasLoaded
                        // is still set, so later appearances do not retry.
                        if (!_viewModel.HasLoaded)
                        {
                            await _viewModel.GetDashboardDetails("");
                        }
                        _viewModel.HasLoaded = true;
                    }
                }
                // The greeting is rebuilt on every appearance from the stored login, with each
                // field passed through the view model's isNullEmpty.
                var login = ConfigurationDatabase.Instance.GetLogin();
                if (login != null)
                {
                    _viewModel.UserName = "Welcome " + _viewModel.isNullEmpty(login.Username);
                    _viewModel.FirstName = _viewModel.isNullEmpty(login.FirstName);
                    _viewModel.LastName = _viewModel.isNullEmpty(login.LastName);
                }
                // The biometric offer comes after all data loading, and IsBusy is cleared only
                // once it returns.
                await DisplayActionSheetAsync();
                _viewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Selects only the first tab, so the page always reopens on Home; this works by position,
        /// not by TabId.
        /// </summary>
        public void ResetTabs()
        {
            var tabs = tabsView.Tabs;
            int tabIndex = 0;
            foreach (var item in tabs)
            {
                if (tabIndex == 0)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
                tabIndex++;
            }
        }

        /// <summary>
        /// Downloads postal codes from the Census API only when the stored list is non-null and
        /// empty, so a null result from the database skips the download. Exceptions are swallowed,
        /// and the table stays empty after a failed request.
        /// </summary>
        public async Task GetPostalCodes()
        {
            try
            {
                List<PostalCodes> storedPostalCodes = ConfigurationDatabase.Instance.GetPostalCodes();
                if (storedPostalCodes != null && storedPostalCodes.Count == 0)
                {
                    _viewModel.IsBusy = true;
                    CensusApiClient censusApiClient = new CensusApiClient(ConfigurationManager.CensusliteApiBasePath);
                    var result = await censusApiClient.GetPostalCodes();
                    if (result != null && result.Count > 0)
                    {
                        // Copies each API item field by field into a PostalCodes entity before the
                        // bulk insert.
                        var postalCodeData = result.Select(k => new PostalCodes()
                        {
                            Id = k.Id, County = k.County, CountyCode = k.CountyCode, StateCode = k.StateCode,
                            StateName = k.StateName, ZipCode = k.ZipCode
                        }).ToList();
                        ConfigurationDatabase.Instance.InsertPostalCodes(postalCodeData);
                    }
                    _viewModel.IsBusy = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike GetPostalCodes, this downloads when the stored list is null or empty. Errors are
        /// swallowed, which leaves the SIC table empty.
        /// </summary>
        public async Task GetSICCodes()
        {
            try
            {
                var sicCodeData = ConfigurationDatabase.Instance.GetSicCodes();

                if (sicCodeData == null || sicCodeData.Count == 0)
                {
                    _viewModel.IsBusy = true;
                    CensusApiClient censusApiClient = new CensusApiClient(ConfigurationManager.CensusliteApiBasePath);
                    var result = await censusApiClient.GetSICCodes();
                    if (result != null && result.Count > 0)
                    {
                        var data = result.Select(k => new SicCode() { Id = k.Id, Code = k.Code, Description = k.Description }).ToList();
                        ConfigurationDatabase.Instance.InsertSicCodes(data);
                    }
                    _viewModel.IsBusy = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// DefaultSelectedCarrier is a comma-separated ID list, such as "1,5" giving [1, 5], and
        /// any non-numeric entry throws, which the catch swallows. The API result is filtered to
        /// those carriers and their network IDs are flattened. For example, carrier 1 with networks
        /// 10 and 11 plus carrier 5 with network 20 stores "10,11,20". Nothing is stored when no
        /// IDs come back.
        /// </summary>
        public async Task GetCarrierNetworks()
        {
            try
            {
                var carriernetworkdata = ConfigurationDatabase.Instance.GetCarrierNetworks();

                if (carriernetworkdata == null || carriernetworkdata.Count == 0)
                {
                    PlanApiClient _planApiClient = new PlanApiClient(ConfigurationManager.PlanApiBasePath);
                    List<int> carrierIds = ConfigurationManager.DefaultSelectedCarrier.Split(',').Select(int.Parse).ToList();
                    string carriernetworks = string.Empty;
                    int[] carriernetworkids = (await _planApiClient.GetCarrierNetworks(ConfigurationManager.DefaultSelectedCarrier)).Where(x => carrierIds.Contains(x.CarrierId)).SelectMany(x => x.NetworkDetails.Select(y => y.NetworkId)).ToArray();
                    if (carriernetworkids.Count() > 0)
                    {
                        carriernetworks = String.Join(",", carriernetworkids);
                        ConfigurationDatabase.Instance.InsertCarrierNetworks(carriernetworks);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes every subscription while the page is hidden. InitializeEvents adds them back on
        /// the next OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "newQuoteEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "ToggleNavBar");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "providerSeachEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "pushnotification");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "TouchNoSupported");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "RedirectMessage");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "SetUnderwritingFilterMessage");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "SetInforceFilterMessage");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "UpdateNotificationStatusMessage");
        }

        /// <summary>
        /// The first two calls remove any earlier registration of newQuoteEvent and
        /// providerSeachEvent for this page before they are subscribed again. The other messages
        /// rely on OnDisappearing having removed them.
        /// </summary>
        protected void InitializeEvents()
        {
            MessagingCenter.Unsubscribe<CommandMessage>(this, "newQuoteEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "providerSeachEvent");

            // Passing null as the source means messages from any sender are accepted.
            MessagingCenter.Subscribe<CommandMessage>(this, "TouchNoSupported", (commandMessage) => { TouchNoSupported(commandMessage.Message); }, null);
            // Data must hold a bool; any other value makes the cast throw inside the handler.
            MessagingCenter.Subscribe<CommandMessage>(this, "ToggleNavBar", async (commandMessage) => { var hasNavigationBar = (bool)commandMessage.Data; NavigationPage.SetHasNavigationBar(this, hasNavigationBar); }, null);

            MessagingCenter.Subscribe<CommandMessage>(this, "newQuoteEvent", async (commandMessage) => { await newQuoteEvent(); },
                                            null);
            MessagingCenter.Subscribe<CommandMessage>(this, "providerSeachEvent", (commandMessage) => { ProviderSearch(); },
                                            null);
            MessagingCenter.Subscribe<CommandMessage>(this, "pushnotification", (async commandMessage => { await DisplayAlert("Alert", "You have been alerted", "OK"); }), null);
            // Only the messages "underwritingcase" and "inforcebusiness" act, each opening its
            // list with the "All" filter; any other text is ignored.
            MessagingCenter.Subscribe<CommandMessage>(this, "RedirectMessage", async (commandMessage) =>
            {
                if (commandMessage.Message == "underwritingcase")
                {
                    await _viewModel.GotoUnderwritingCases("All");
                }
                if (commandMessage.Message == "inforcebusiness")
                {
                    await _viewModel.GoToInforceBusiness("All");
                }
            }, null);
            MessagingCenter.Subscribe<CommandMessage>(this, "UpdateNotificationStatusMessage", async (commandMessage) =>
            {
                // Data must be a QuoteModel, whose Id is passed on as a string.
                var quote = (QuoteModel)commandMessage.Data;
                await _viewModel.UpdateQuoteStatus(quote.Id.ToString());
            }, null);
        }

        /// <summary>
        /// Returning true always consumes the back press. Choosing Yes closes the app through
        /// IAndroidMethods only on Android, and on other platforms the page simply stays.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var action =
                    await this.DisplayAlert("Alert!", "Do you really want to exit the application?", "Yes", "No");
                if (action && Device.OS == TargetPlatform.Android)
                    Xamarin.Forms.DependencyService.Get<IAndroidMethods>().CloseApp();
            });
            return true;
        }
    }
}
