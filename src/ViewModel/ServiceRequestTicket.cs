using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Views.Menu;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// Sends a service request case from the request pages.
    /// </summary>
    internal static class ServiceRequestTicket
    {
        /// <summary>
        /// Creates or updates the case. On success it says so and closes the request pages above
        /// the menu, which shows again where the request started: the service request list or
        /// the dashboard. On failure it says so and stays.
        /// </summary>
        internal static async Task<bool> Submit(Case ticket)
        {
            var created = await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).CreateTicket(ticket);
            if (!created)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "An Error occured", "OK");
                return false;
            }
            await Application.Current.MainPage.DisplayAlert("", "Your Request has been submitted. Thank You", "OK");
            var navigation = Application.Current.MainPage.Navigation;
            while (navigation.NavigationStack.Count > 2 && !(navigation.NavigationStack[navigation.NavigationStack.Count - 2] is BrokerMenu))
            {
                navigation.RemovePage(navigation.NavigationStack[navigation.NavigationStack.Count - 2]);
            }
            await navigation.PopAsync();
            return true;
        }
    }
}
