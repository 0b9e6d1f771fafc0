/*
 * Wraps a given page in a navigation stack with colours taken from configuration and an empty
 * back-button title, and can broadcast a logout message.
 */
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public class TabNavigationPage : NavigationPage
    {
        public TabNavigationPage(Page page)
        {
            BarBackgroundColor = ConfigurationManager.MenuBarBackGroundColor;
            BarTextColor = Color.White;
            BackgroundColor = ConfigurationManager.BackgroundColor;
            NavigationPage.SetBackButtonTitle(this, "");
            // The supplied page becomes the first page on this navigation stack.
            PushAsync(page);
        }

        void Logout()
        {
            MessagingCenter.Send(new CommandMessage(null, null), "Logout");
        }
    }
}
