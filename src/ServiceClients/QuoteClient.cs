/*
 * Wraps the quote calls made over the inherited `_client`. Each method builds an absolute `Uri`
 * from a `ConfigurationManager` value and posts a body. The body is JSON from Newtonsoft, except
 * for the empty body of the copy call. Only a 200 response is read, and its text is parsed with
 * `JsonParse.TryParseJson`. Any other status, a parse that reports failure, or any exception gives
 * back an empty model, an empty list or zero instead of throwing. Callers therefore cannot tell a
 * failed call from an empty answer. Exceptions are logged through `CustomAnalytics` under the
 * method's name, and the class keeps no state beyond the client.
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

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class QuoteClient : BaseClient
    {
        public QuoteClient()
        {
        }

        /// <summary>
        /// Only forwards `baseURI` to `BaseClient`. The methods below post to absolute `Uri`
        /// values, so `HttpClient` ignores any base address for these requests.
        /// </summary>
        public QuoteClient(string baseURI) : base(baseURI)
        {
        }

        /// <summary>
        /// Serializes the whole `groupModel` as the post body. On success it returns the parsed
        /// response. On every failure it returns a new `CreateQuoteResponseModel` whose fields hold
        /// their defaults.
        /// </summary>
        public async Task<CreateQuoteResponseModel> CreateQuote(NewQuoteModel groupModel)
        {
            try
            {
                // new Uri throws on a relative value, which lands in the catch and gives back an
                // empty model.
                Uri URI = new Uri(ConfigurationManager.CreateQuoteApi);
                var requestMessage = JsonConvert.SerializeObject(groupModel);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                // Both checks together let only a 200 through. Other success codes such as 201 or
                // 204 fall to the empty result, just like an error status.
                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    CreateQuoteResponseModel JsonResult = null;
                    // If the body does not parse as the model, execution falls out of both `if`
                    // blocks to the empty model at the end.
                    if (JsonParse.TryParseJson<CreateQuoteResponseModel>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so network errors and timeouts also end
                // in the empty model.
                CustomAnalytics.CustomExceptionLog("CreateQuote", ex);
            }
            return new CreateQuoteResponseModel();
        }

        /// <summary>
        /// Posts the employee request to the census address and returns the parsed member list. An
        /// empty list comes back both on failure and when the service returns no members.
        /// </summary>
        public async Task<List<QuoteMemberModel>> CreateQuoteCensus(EmployeeRequestModel employeeRequestModel)
        {
            try
            {
                Uri URI = new Uri(ConfigurationManager.QuoteCensusApi);
                var requestMessage = JsonConvert.SerializeObject(employeeRequestModel);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<QuoteMemberModel> JsonResult = null;
                    if (JsonParse.TryParseJson<List<QuoteMemberModel>>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("CreateQuoteCensus", ex);
            }
            return new List<QuoteMemberModel>();
        }

        /// <summary>
        /// `quoteId` is put into the configured address by `string.Format`, so that value needs a
        /// `{0}` slot. With 42, the slot becomes "42". The body is parsed as an `int`, and every
        /// failure returns 0.
        /// </summary>
        public async Task<int> CopyQuotefromApplication(int quoteId)
        {
            try
            {
                Uri URI = new Uri(string.Format(ConfigurationManager.CopyQuoteApi, quoteId));
                // The post carries an empty string with a JSON content type. The only data sent is
                // the id inside the address.
                string requestMessage = "";
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    int JsonResult = 0;
                    if (JsonParse.TryParseJson<int>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("CopyQuotefromApplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Posts the carrier model and expects the same type back. On failure a fresh empty
        /// `PostCarriersRequestModel` is returned, not the object that was passed in.
        /// </summary>
        public async Task<PostCarriersRequestModel> SaveQuoteCarrier(PostCarriersRequestModel postCarriersRequestModel)
        {
            try
            {
                Uri URI = new Uri(ConfigurationManager.InsertOrUpdateCarrier);
                var requestMessage = JsonConvert.SerializeObject(postCarriersRequestModel);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    PostCarriersRequestModel JsonResult = null;
                    if (JsonParse.TryParseJson<PostCarriersRequestModel>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("SaveQuoteCarrier", ex);
            }

            return new PostCarriersRequestModel();
        }
    }
}
