/*
 * A view model extending BaseViewModel that carries only a settable RequestType string; its empty
 * constructor leaves RequestType null until a caller assigns it.
 */
using System.Linq.Expressions;
using System.Net.Http;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Interfaces;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class AccountManagementViewModel : BaseViewModel
    {
        public string RequestType { get; set; } 
        public AccountManagementViewModel()
        {            
        }
    }
}
