/*
 * Builds a master-detail shell with a menu pane sharing this page's view model and a tabbed
 * dashboard detail pane. While the page is visible, a "SlideOffMasterPage" message closes the menu
 * pane.
 */
using System;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace GARVADEX.BrokerApp.Views.Menu
{
    public class BrokerMenu : MasterDetailPage
    {
        private BrokerMenuViewmodel _viewModel;
        public BrokerMenu(BrokerMenuViewmodel viewModel)
        {
            _viewModel = viewModel;
            BindingContext = _viewModel;
            NavigationPage.SetHasNavigationBar(this, false);
            MasterPage masterPage = new MasterPage(_viewModel);

            Master = masterPage;

           
            Detail = new TabNavigationPage(new Components.TabsPage(new DashboardViewModel()));
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here and unsubscribing in OnDisappearing limits listening to when the
            // page is visible.
            MessagingCenter.Subscribe<CommandMessage>(this, "SlideOffMasterPage", (commandMessage) =>
            {
                IsPresented = false;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "SlideOffMasterPage");
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so back never leaves this page.
            return true;
        }
    }

}
