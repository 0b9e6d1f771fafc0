using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.ServiceClients
{
    /// <summary>
    /// Client for the user's broker and agencies and the push notification settings.
    /// </summary>
    public class AgencyClient : BaseClient
    {
        public AgencyClient(string baseURI) : base(baseURI)
        {
        }

        /// <summary>
        /// The signed-in user's broker with its agencies and licenses; an empty broker on failure.
        /// </summary>
        public async Task<BrokerModel> GetAgenciesByUserId(int userId)
        {
            try
            {
                string URI = string.Format(ConfigurationManager.AgenciesByUserId, userId);
                HttpResponseMessage response = await _client.GetAsync(URI);
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    BrokerModel JsonResult = null;
                    if (JsonParse.TryParseJson<BrokerModel>(responseString, out JsonResult) && JsonResult != null)
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetAgenciesByUserId", ex);
            }
            return new BrokerModel();
        }

        /// <summary>
        /// Stores the device's setting for one notification type; true when the server took it.
        /// </summary>
        public Task<bool> CreateUpdateNotificationMapping(NotificatoinMapping notificationMapping)
        {
            return PostJson(ConfigurationManager.NotificationMapping, notificationMapping, "CreateUpdateNotificationMapping");
        }
    }
}
