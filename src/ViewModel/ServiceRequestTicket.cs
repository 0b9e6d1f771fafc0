using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// Sends a service request case from the request pages.
    /// </summary>
    internal static class ServiceRequestTicket
    {
        /// <summary>
        /// Creates or updates the case. On success it says so and returns to the first page of
        /// the navigation; on failure it says so and stays.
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
            await Application.Current.MainPage.Navigation.PopToRootAsync();
            return true;
        }
    }
}
