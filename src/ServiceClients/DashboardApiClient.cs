using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using Newtonsoft.Json;

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class DashboardApiClient : BaseClient
    {
        public DashboardApiClient(string baseURI) : base(baseURI)
        {
        }

        /// <summary>
        /// True when the mail manager took the mail.
        /// </summary>
        public async Task<bool> SendEmail(EmailModel emailModel)
        {
            try
            {
                var requestMessage = JsonConvert.SerializeObject(emailModel);
                HttpResponseMessage response = await _client.PostAsync(ConfigurationManager.MailManager, new StringContent(requestMessage, Encoding.UTF8, "application/json"));
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("SendEmail", ex);
            }
            return false;
        }
    }
}
