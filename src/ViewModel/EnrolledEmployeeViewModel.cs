/*
 * Holds the enrolled-employee list for one quote, its count label and the height of the list view.
 * The constructor sizes that height from the screen height on iOS or Android. GetEnrolledEmployees
 * empties the bound list and fetches the enrollment for QuoteId from the sale service. It leaves
 * the caller to fill the list from the returned model.
 */
using System.Threading.Tasks;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Models;
using System.Collections.ObjectModel;
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;
using Xamarin.Essentials;
using System;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class EnrolledEmployeeViewModel : BaseViewModel
    {
        string quoteId;
        /// <summary>
        /// This text is only the initial value; nothing in this class replaces it.
        /// </summary>
        string enrolledEmployeesCount = "No Record(s)";
        public string EnrolledEmployeesCount
        {
            get { return enrolledEmployeesCount; }
            set
            {
                SetProperty(ref enrolledEmployeesCount, value);
            }
        }

        public string QuoteId
        {
            get { return quoteId; }
            set
            {
                SetProperty(ref quoteId, value);
            }
        }

        bool showLable;
        public bool ShowLable
        {
            get { return showLable; }
            set
            {
                SetProperty(ref showLable, value);
            }
        }
        int listHeight;
        public int ListHeight
        {
            get { return listHeight; }
            set
            {
                SetProperty(ref listHeight, value);
            }
        }

        ObservableCollection<EnrolledEmployeesModel> _enrolledEmployeesModel;
        public ObservableCollection<EnrolledEmployeesModel> EnrolledEmployees
        {
            get
            {
                return _enrolledEmployeesModel;
            }
            set
            {
                SetProperty(ref _enrolledEmployeesModel, value);
            }

        }


        public async Task<EnrollmentModel> GetEnrolledEmployees()
        {
            // The list is cleared before the request, so the view shows it empty while the call is
            // awaited, and the fetched rows are not added here. This relies on the constructor
            // having created the collection.
            EnrolledEmployees.Clear();
            SaleClient saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);

            // QuoteId is passed as it stands; a null or empty id is not checked here.
            EnrollmentModel enrolledResult = await saleClient.GetEnrolledEmployees(QuoteId);

            return enrolledResult;
        }

        public EnrolledEmployeeViewModel()
        {
            EnrolledEmployees = new ObservableCollection<EnrolledEmployeesModel>();
            // The list height is the screen height minus 100. On iOS that is the display height
            // from Xamarin.Essentials, turned from pixels into layout units by its density; on
            // Android it is App.ScreenHeight. On other platforms ListHeight stays 0.
            if (Device.RuntimePlatform == Device.iOS)
            {
                DisplayInfo mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                // For example, a display 2436 pixels tall at density 3 gives 812 units and a
                // ListHeight of 712.
                ListHeight = Convert.ToInt32(mainDisplayInfo.Height / mainDisplayInfo.Density) - 100;
                return;

            }
            if (Device.RuntimePlatform == Device.Android)
            {
                ListHeight = App.ScreenHeight - 100;
                return;

            }
        }



    }
}
