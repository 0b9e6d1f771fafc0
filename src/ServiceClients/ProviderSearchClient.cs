/*
 * Calls provider-search endpoints whose absolute URLs come from ConfigurationManager, either by
 * filling format strings for GET searches or by posting JSON bodies. Each method accepts only a
 * 200 response, parses the body with JsonParse.TryParseJson and returns the parsed value. On any
 * other status, a failed parse or a caught exception it returns an empty list, a new empty model
 * or string.Empty, logging exceptions through CustomAnalytics.CustomExceptionLog. The two GET
 * searches send analytics events before and after the request, so their timing can be compared.
 * GetGroupByProviders builds its request from a ProviderNameModel, such as one returned by
 * GetProviderNames.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using Microsoft.AppCenter.Analytics;

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class ProviderSearchClient: BaseClient
    {
        public ProviderSearchClient() { }

        public ProviderSearchClient(string baseURI) : base(baseURI) { }

        public async Task<List<ProviderGeolocationModel>> GetProviderGeolocation(string searchText)
        {
            try
            {
                Analytics.TrackEvent("Calling provider api for Zip code "+searchText+" "+DateTime.Now.ToString());
                // searchText is inserted unescaped, unlike the search value in GetProviderNames,
                // and the false argument fills {1} as the text False if the configured format has
                // that placeholder.
                var requestUri = new Uri(string.Format(ConfigurationManager.ProviderSearchCityAndZip, searchText, false));
                // With ResponseHeadersRead the call completes once headers arrive, so the next
                // event marks header arrival; the body is still downloaded later by
                // ReadAsStringAsync.
                var response = await _client.GetAsync(requestUri,HttpCompletionOption.ResponseHeadersRead);
                Analytics.TrackEvent("Received Results for Zip code " + searchText + " " + DateTime.Now.ToString());
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();
                    List<ProviderGeolocationModel> result = null;

                    if (JsonParse.TryParseJson(jsonContent, out result))
                    {
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetProviderGeolocation", e);
            }
            return new List<ProviderGeolocationModel>();
        }

        /// <summary>
        /// Searches doctors or facilities near a city or zip for one carrier and provider type.
        /// </summary>
        public async Task<List<ProviderNameModel>> GetProviderNames(string cityOrZipCode,string carrierId, string providerType, string searchValue)
        {
            try
            {
                Analytics.TrackEvent("Calling provider api for Doctor/Facilities " + searchValue + " " + DateTime.Now.ToString());
                // The arguments fill {0} to {3} in the configured format: city or zip, carrier,
                // provider type, then search value, which is escaped.
                var requestUri = new Uri(string.Format(ConfigurationManager.ProviderSearchNames, cityOrZipCode, carrierId, providerType, Uri.EscapeDataString(searchValue)));
                // As in GetProviderGeolocation, only the headers are awaited here, so the
                // following event does not include body download time.
                var response = await _client.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead);
                Analytics.TrackEvent("Received Results for Doctor/Facilities " + searchValue + " " + DateTime.Now.ToString());
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();
                    List<ProviderNameModel> result = null;

                    if (JsonParse.TryParseJson(jsonContent, out result))
                    {
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetProviderNames", e);
            }
            return new List<ProviderNameModel>();
        }

        /// <summary>
        /// Asks the grouping endpoint for the provider in providerNameModel near ZipCode; failures
        /// give a new, empty model rather than null.
        /// </summary>
        public async Task<GroupByProviderUIResponseModel> GetGroupByProviders(ProviderNameModel providerNameModel, string ZipCode)
        {
            try
            {
               
                var requestUri = new Uri(ConfigurationManager.GroupByProvider);
                string name = "";
                // A facility name wins over the person's name; with no facility and both names
                // null, name becomes a single space.
                if (string.IsNullOrEmpty(providerNameModel.FacilityName))
                {
                    name = providerNameModel.FirstName + " " + providerNameModel.LastName;
                }
                else
                {
                    name = providerNameModel.FacilityName;
                }
                // Only the first of ProviderIds is sent; an empty or null list throws, which the
                // catch turns into the empty model. CarrierId always comes from configuration
                // rather than the argument, and ProviderType is always empty.
                string json = JsonConvert.SerializeObject(new GroupedByProviderRequest()
                {
                    ProviderId = providerNameModel.ProviderIds[0],

                    CarrierId = ConfigurationManager.DefaultSelectedCarrier,
                    ProviderType = "",
                    ProviderName = name,
                    ZipCode = ZipCode
                });
               
                
                    var response = await _client.PostAsync(requestUri, new StringContent(json, Encoding.UTF8, "application/json"));
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();

                    GroupByProviderUIResponseModel result = null;

                    if (JsonParse.TryParseJson(jsonContent, out result))
                    {
                        return result;
                    }
                }
                // Reached only when the status is not 200 or the body did not parse; the status
                // code is logged in both cases.
                Analytics.TrackEvent("inside GroupProvider Ui Model : " + response.StatusCode.ToString());

            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetGroupByProviders", e);
            }
            return new GroupByProviderUIResponseModel();
        }

        /// <summary>
        /// Posts every model in the list as one JSON array and returns the reply body as parsed
        /// into a string.
        /// </summary>
        public async Task<string> AddProviderToGroup(List<AddProviderRequestModel> model)
        {

            try
            {
                var requestUri = new Uri(ConfigurationManager.AddProvider);
                string json = JsonConvert.SerializeObject(model);
                var response = await _client.PostAsync(requestUri, new StringContent(json, Encoding.UTF8, "application/json"));
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();

                    string result = null;

                    // The body goes through TryParseJson with a string target rather than being
                    // returned raw.
                    if (JsonParse.TryParseJson(jsonContent, out result))
                    {
                        return result;
                    }
                }
               
            }
            catch(Exception e)
            {
                CustomAnalytics.CustomExceptionLog("AddProviderToGroup", e);

            }
            // string.Empty marks every failure path, including a non-200 status, a failed parse
            // and a caught exception.
            return string.Empty;
        }
      }
}
