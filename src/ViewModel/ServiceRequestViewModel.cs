using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Views;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The broker's service requests; the page filters ServiceRequestsCopy into ServiceRequests
    /// with the status chips.
    /// </summary>
    public class ServiceRequestViewModel : BaseViewModel
    {
        ObservableCollection<Case> serviceRequests = new ObservableCollection<Case>();
        bool noCase;
        bool hasLoaded;
        bool enableClick;

        /// <summary>
        /// The chip selected when the page opens: All, Active, Closed or Incomplete.
        /// </summary>
        public string FilterBy { get; set; }

        public ObservableCollection<Case> ServiceRequests
        {
            get { return serviceRequests; }
            set { SetProperty(ref serviceRequests, value); }
        }

        /// <summary>
        /// Every case of the broker as loaded, before filtering.
        /// </summary>
        public List<Case> ServiceRequestsCopy { get; set; } = new List<Case>();

        public ObservableCollection<FilterType> FilterTypes { get; } = new ObservableCollection<FilterType>();

        public bool NoCase
        {
            get { return noCase; }
            set { SetProperty(ref noCase, value); }
        }

        public bool HasLoaded
        {
            get { return hasLoaded; }
            set { SetProperty(ref hasLoaded, value); }
        }

        /// <summary>
        /// Request Service is enabled once the cases have loaded.
        /// </summary>
        public bool EnableClick
        {
            get { return enableClick; }
            set { SetProperty(ref enableClick, value); }
        }

        public ICommand RequestServiceCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RequestServicePage(new RequestServiceViewModel()));
                });
            }
        }

        public async Task GetAllCases()
        {
            EnableClick = false;
            var saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
            var cases = await saleClient.GetAllCases(SessionManager.Instance.OrionBrokerIds);
            ServiceRequestsCopy = cases.AllCases ?? new List<Case>();
            EnableClick = true;
        }
    }
}
