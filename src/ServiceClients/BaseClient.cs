using System;
using System.Net.Http;
using System.Net.Http.Headers;
using GARVADEX.BrokerApp.Configuration;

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
    }
}
