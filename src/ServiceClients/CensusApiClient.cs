/*
 * Calls the census service through the _client of BaseClient, always with paths taken from the
 * configuration. The list methods all go through GetList, which turns any failure into an empty
 * list. ValidatePostalCode turns any failure into false. As a result, callers cannot tell an error
 * from a real empty or negative answer. Failures that throw are logged under the name that each
 * method passes in.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.ServiceClients
{
    /// <summary>
    /// Client for the census service: postal codes, SIC codes, the broker's groups and the
    /// address checks. It returns empty lists on failure.
    /// </summary>
    public class CensusApiClient : BaseClient
    {
        public CensusApiClient(string baseURI) : base(baseURI)
        {
        }

        public async Task<List<PostalCode>> GetPostalCodes()
        {
            return await GetList<PostalCode>(ConfigurationManager.PostalCodesCensusApi, "GetPostalCodes");
        }

        public async Task<List<SICCodeModel>> GetSICCodes()
        {
            return await GetList<SICCodeModel>(ConfigurationManager.GetAllSICCodesApi, "GetSICCodes");
        }

        /// <summary>
        /// The broker's groups whose name holds the search text.
        /// </summary>
        public async Task<List<CensusGroupModel>> GetGroups(string brokerId, string searchText)
        {
            // The SearchGroup setting is a format string whose first slot takes the broker id. A
            // null search text is sent as an empty one. With the text a&b, the query becomes
            // ?searchText=a%26b.
            var URI = string.Format(ConfigurationManager.SearchGroup, brokerId) + "?searchText=" + Uri.EscapeDataString(searchText ?? "");
            return await GetList<CensusGroupModel>(URI, "GetGroups");
        }

        public async Task<List<State>> GetStates()
        {
            return await GetList<State>(ConfigurationManager.GetStatesApi, "GetStates");
        }

        /// <summary>
        /// True when the postal code lies in the state.
        /// </summary>
        public async Task<bool> ValidatePostalCode(string postalCode, string stateCode)
        {
            try
            {
                // Both values are escaped, and null becomes empty, so the query string is always
                // well formed.
                var URI = $"{ConfigurationManager.ValidatePostalCode}?postalCode={Uri.EscapeDataString(postalCode ?? "")}&stateCode={Uri.EscapeDataString(stateCode ?? "")}";
                HttpResponseMessage response = await _client.GetAsync(URI);
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    bool JsonResult = false;
                    // Only a body that parses as a JSON boolean counts. Any other body, or any
                    // status other than 200, gives false.
                    if (JsonParse.TryParseJson<bool>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("ValidatePostalCode", ex);
            }
            return false;
        }

        private async Task<List<T>> GetList<T>(string URI, string methodName)
        {
            try
            {
                HttpResponseMessage response = await _client.GetAsync(URI);
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<T> JsonResult = null;
                    // A body of JSON null parses but leaves the list null. That case is treated
                    // like a failed parse, so callers never get null.
                    if (JsonParse.TryParseJson<List<T>>(responseString, out JsonResult) && JsonResult != null)
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog(methodName, ex);
            }
            return new List<T>();
        }
    }
}
