using Plugin.GoogleAnalytics;
using System;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InAppBrowserCode : ContentPage
    {

        /// <summary>
        /// Reference to the View Model
        /// </summary>
        private BrowserViewModel _viewModel;

        /// <summary>
        /// Set by the first Navigated event and cleared in OnAppearing, so the spinner shows only
        /// for the initial load; later link navigations inside the page do not show it again.
        /// </summary>
        bool IsNavigated;
        /// <summary>
        /// Constructor of the Page
        /// </summary>
        public InAppBrowserCode(BrowserViewModel viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("InAppBrowserCode");
            _viewModel = viewModel;
            BindingContext = _viewModel;

            Title = _viewModel.Title;

            // Title is set before InitializeComponent, and the header label also binds to Title
            // through the view model.
            InitializeComponent();

            InitializeComponents(_viewModel.BrowserSource);
        }

        private void InitializeComponents(string URL)
        {
            BackgroundColor = ConfigurationManager.BackgroundColor;

            browser.Navigating += async (sender, e) =>
            {
                if (!IsNavigated)
                {
                    _viewModel.IsBusy = true;
                }
            };

            browser.Navigated += async (sender, e) =>
            {
                IsNavigated = true;
                _viewModel.IsBusy = false;
            };
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Reset on every appearance so the busy spinner shows again for the first load after
            // returning to this page.
            IsNavigated = false;

            MessagingCenter.Subscribe<CommandMessage>(this, "BackToAppEvent", async (commandMessage) => await BackToAppEvent());


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribing here pairs with the subscribe in OnAppearing; without it a page that
            // is shown again would receive each BackToAppEvent message twice and pop twice.
            MessagingCenter.Unsubscribe<CommandMessage>(this, "BackToAppEvent");
        }

        #region Commands

        /// <summary>
        /// Code behind command for the BackToApp command event, it returns the user to the page where they were before clicking the In App Browser
        /// </summary>
        /// <returns></returns>
        private async Task BackToAppEvent()
        {
            // The page is closed with PopModalAsync, so it must have been pushed modally; the
            // disabled back button leaves this message as the way out.
            await Navigation.PopModalAsync();
        }

        #endregion

        protected override bool OnBackButtonPressed()
        {
            // to disable the back button
            return true;
        }

    }
}
