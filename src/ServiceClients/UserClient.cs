/*
 * Fetches user contact records and the brokers linked to a user id, each with a single GET on the
 * inherited `_client`. Unlike the quote and sale clients, any 2xx status counts as success here,
 * not only 200. Each id is put into a configured address with `string.Format`. Every failure is
 * logged and gives an empty list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class UserClient : BaseClient
    {
        public UserClient()
        {
        }

        public UserClient(string baseURI) : base(baseURI)
        {
        }

        public async Task<List<UserModel>> GetUserByid(int UserId)
        {
            try
            {
                // `UserId` fills the `{0}` slot of the configured address; 7 becomes "7". A
                // relative result is resolved against the client's base address.
                string URI = string.Format(ConfigurationManager.UserContactInfo, UserId);

                HttpResponseMessage response = await _client.GetAsync(URI);
                // Any 2xx passes this check. A 204 with an empty body therefore reaches the
                // parser, and if the parse is rejected the call falls through to the empty list.
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<UserModel> JsonResult = null;
                    if (JsonParse.TryParseJson<List<UserModel>>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetUserByid", ex);
            }
            return new List<UserModel>();
        }

        public async Task<List<BrokerUserModel>> GetBrokersByUserid(int UserId)
        {
            try
            {
                string URI = string.Format(ConfigurationManager.GetBrokersByUserid, UserId);
                HttpResponseMessage response = await _client.GetAsync(URI);

                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // Parsed with `JsonConvert.DeserializeObject` directly. A body of "null" or an
                    // empty body yields null, which is replaced by the empty list at 701.
                    // Malformed JSON throws and is logged in the catch.
                    List<BrokerUserModel> apiResult = JsonConvert.DeserializeObject<List<BrokerUserModel>>(responseString);

                    if (apiResult != null)
                    {
                        return apiResult;
                    }

                    return new List<BrokerUserModel>();
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetBrokersByUserid", ex);
            }

            return new List<BrokerUserModel>();
        }
    }
}
