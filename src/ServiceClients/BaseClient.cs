using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using Newtonsoft.Json;

namespace GARVADEX.BrokerApp.ServiceClients
{
    /// <summary>
    /// The HttpClient that every service client sends through: JSON, and the session's bearer
    /// token when one is held.
    /// </summary>
    public class BaseClient
    {
        protected HttpClient _client;

        public BaseClient()
        {
            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (SessionManager.Instance.TokenExists)
            {
                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", SessionManager.Instance.AuthenticationToken.AccessToken);
            }
        }

        public BaseClient(string baseUri) : this()
        {
            _client.BaseAddress = new Uri(baseUri);
        }

        /// <summary>
        /// Posts the body as JSON; true when the server took it. A failure is reported under the
        /// caller's name and gives false.
        /// </summary>
        protected async Task<bool> PostJson(string uri, object body, string methodName)
        {
            try
            {
                var requestMessage = JsonConvert.SerializeObject(body);
                HttpResponseMessage response = await _client.PostAsync(uri, new StringContent(requestMessage, Encoding.UTF8, "application/json"));
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog(methodName, ex);
            }
            return false;
        }
    }
}
