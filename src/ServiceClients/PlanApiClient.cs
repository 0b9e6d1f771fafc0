/*
 * Wraps several plan and carrier endpoints of a web API, each method sending one request through
 * the inherited _client. Each method accepts only a 200 response and turns its JSON body into
 * models with JsonParse.TryParseJson. Any other status, a failed parse or an exception ends in an
 * empty list, with exceptions passed to CustomAnalytics.CustomExceptionLog under the method's
 * name. GetCarriersforMedicalSummary is the one method that rethrows after logging. The methods
 * share no state besides the client and can be called in any order.
 */
using Microsoft.AppCenter.Analytics;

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
using GARVADEX.BrokerApp.Models.Request;

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class PlanApiClient : BaseClient
    {
        public PlanApiClient() { }

        public PlanApiClient(string baseURI) : base(baseURI)
        {
          
        }
        /// <summary>
        /// Fetches the quotable dates for stateId and returns them as formatted strings in the
        /// order the service sent them; an empty list stands for every failure, so callers cannot
        /// tell no dates from an error.
        /// </summary>
        public async Task<List<string>> GetEffectiveDates(int stateId)
        {
            try
            {
                // The relative path is resolved against the client's base address.
                var requestUri = string.Format("/api/plans/{0}/quotabledates", stateId);

                // Because the path begins with '/', it replaces any path in the base address and
                // starts at the host root; stateId 7 gives /api/plans/7/quotabledates.
                var response = await _client.GetAsync(requestUri);
                // IsSuccessStatusCode already covers 200 to 299, so the extra check narrows
                // acceptance to 200 alone; a 201 or 204 falls through to the empty list.
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();
                    List<DateTime> datesResponse = null;

                    if (JsonParse.TryParseJson(jsonContent, out datesResponse))
                    {
                        // A null or empty parse result also falls through to the empty list.
                        if (datesResponse?.Count > 0)
                        {
                            List<string> datesFormatted = new List<string>();
                            foreach (var item in datesResponse)
                            {
                                // In a custom format '/' is the current culture's date separator,
                                // so month 3, day 5 gives 03/05/ and the four-digit year under a
                                // culture using slashes, but other separators elsewhere.
                                datesFormatted.Add(item.ToString("MM/dd/yyyy"));
                            }

                            return datesFormatted;
                        }
                    }
                }


            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetEffectiveDates", e);
            }
            return new List<string>();
        }

        /// <summary>
        /// Posts the request model as JSON to the configured absolute URL and returns the carriers
        /// and rates from a 200 reply.
        /// </summary>
        public async Task<List<CarrierAndRate>> GetCarriersforMedicalSummary(CarrierAndPlansRequestModel carrierAndPlansRequestModel)
        {

            try
            {

                // new Uri throws if the configured value is not an absolute URI; that exception is
                // logged and rethrown like any other.
                var requestUri = new Uri(ConfigurationManager.CarriersforMedicalSummary);
                string json = JsonConvert.SerializeObject(carrierAndPlansRequestModel);


                var response = await _client.PostAsync(requestUri, new StringContent(json, Encoding.UTF8, "application/json"));
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();
                    // The full response body is appended to the event name sent to App Center
                    // Analytics.
                    Analytics.TrackEvent("Inside GetCarrierforMedicalSummary: " + jsonContent);
                    List<CarrierAndRate> result = null;

                    if (JsonParse.TryParseJson(jsonContent, out result))
                    {
                        // Returned as parsed, with no null check.
                        return result;
                    }
                }


            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetCarriersforMedicalSummary", e);

                // A bare throw keeps the original stack trace; callers of this method must handle
                // exceptions themselves, unlike the other methods here.
                throw;
            }
            return new List<CarrierAndRate>();
        }

        public async Task<List<CarrierNetworkRequest>> GetCarrierNetworks(string carrierId)
        {

            try
            {
                // With no leading '/', this path is resolved relative to the base address: it goes
                // after the base's last '/', so a base without a trailing slash loses its final
                // segment. carrierId is inserted unescaped.
                var requestUri = $"carrier/GetCarrierNetworks?carrierId={carrierId}";
                var response = await _client.GetAsync(requestUri);
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();
                    List<CarrierNetworkRequest> result = null;

                    if (JsonParse.TryParseJson(jsonContent, out result))
                    {
                        return result;
                    }
                }


            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetCarrierNetworks", e);
            }
            return new List<CarrierNetworkRequest>();
        }

        /// <summary>
        /// Every carrier's logo; an empty list on failure.
        /// </summary>
        public async Task<List<CarrierLogosModel>> GetAllCarrierLogos()
        {
            try
            {
                // The two configured parts are joined as they are, with no separator added between
                // them.
                var response = await _client.GetAsync(ConfigurationManager.CarrierLogosBasePath + ConfigurationManager.CarrierLogosApi);
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var jsonContent = await response.Content.ReadAsStringAsync();
                    List<CarrierLogosModel> result = null;
                    // Unlike the other methods here, a parse that yields null is also turned into
                    // the empty list.
                    if (JsonParse.TryParseJson(jsonContent, out result) && result != null)
                    {
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                CustomAnalytics.CustomExceptionLog("GetAllCarrierLogos", e);
            }
            return new List<CarrierLogosModel>();
        }
    }
}
