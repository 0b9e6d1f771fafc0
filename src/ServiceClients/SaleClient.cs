/*
 * Gathers the broker-side calls: in-force policies and premium, underwriter cases, dashboard,
 * cases, eligibility, pending items, enrollment, share files, plans, broker details, search and
 * tickets. Most methods follow one path. They take an address from `ConfigurationManager`, either
 * GET it with values joined raw into the query string or POST a JSON body on the inherited
 * `_client`, accept only a 200, and parse with `JsonParse.TryParseJson`. Anything else gives an
 * empty model, empty list, false or zero. Some successful reads also store the raw response text
 * through `ConfigurationDatabase.Instance` before returning. Exceptions are logged through
 * `CustomAnalytics`, sometimes under another method's label, and a few are also sent to App Center
 * `Crashes`.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Models.Request;
using GARVADEX.BrokerApp.Models.Response;

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class SaleClient : BaseClient
    {
        public SaleClient()
        {
        }

        public SaleClient(string baseURI) : base(baseURI)
        {
        }

        /// <summary>
        /// Posts the request model and parses an `InforceModel`. Only after the parse succeeds is
        /// the raw text stored, so a body that fails to parse is neither stored nor returned.
        /// </summary>
        public async Task<InforceModel> GetInforceQuotes(BrokerDataReuqestModel model)
        {
            try
            {
                // The address stays a string here, not a `Uri`. A relative value is resolved
                // against the client's base address, while an absolute one is used as is.
                var URI = ConfigurationManager.AllInforceQuotes;
                var requestMessage = JsonConvert.SerializeObject(model);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    InforceModel JsonResult = null;
                    if (JsonParse.TryParseJson<InforceModel>(responseString, out JsonResult))
                    {
                        InforcePolicies dataValue = new InforcePolicies();
                        dataValue.Data = responseString;
                        // The stored `Data` is the unparsed response text. Whatever reads these
                        // rows back must parse the JSON again.
                        ConfigurationDatabase.Instance.InsertInforcePolicies(dataValue);

                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetInforceQuotes", ex);
            }

            return new InforceModel();
        }

        /// <summary>
        /// Returns the service's own `bool` from the body. A 200 carrying false therefore looks the
        /// same to the caller as a failed call.
        /// </summary>
        public async Task<bool> UpdateQuoteStatus(string quoteId)
        {
            try
            {
                var URI = ConfigurationManager.UpdateNewQuotestatus;
                // The value is not URL-encoded.
                HttpResponseMessage response = await _client.GetAsync($"{URI}?quoteId={quoteId}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    bool JsonResult = false;
                    if (JsonParse.TryParseJson<bool>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("UpdateQuoteStatus", ex);
            }

            return false;
        }

        /// <summary>
        /// Parses the body as a `decimal`; a body of 1250.50 gives 1250.50M. The raw text also goes
        /// through `InsertInforcePolicies`, the same insert that `GetInforceQuotes` uses. A failure
        /// returns 0.0M, which matches a real zero premium.
        /// </summary>
        public async Task<decimal> GetInforcePremium(string brokerNumber)
        {
            try
            {
                var URI = ConfigurationManager.GetInforcePremium;
                HttpResponseMessage response = await _client.GetAsync($"{URI}?brokerNumber={brokerNumber}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    decimal JsonResult = 0.0M;
                    if (JsonParse.TryParseJson<decimal>(responseString, out JsonResult))
                    {
                        InforcePolicies dataValue = new InforcePolicies();
                        dataValue.Data = responseString;
                        ConfigurationDatabase.Instance.InsertInforcePolicies(dataValue);

                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged under the "GetInforceQuotes" label, so these log entries share a name
                // with the quotes call.
                CustomAnalytics.CustomExceptionLog("GetInforceQuotes", ex);
            }

            return 0.0M;
        }

        /// <summary>
        /// Posts the request, and on a successful parse stores the raw text as an
        /// `UnderwriterCases` row before returning the parsed cases.
        /// </summary>
        public async Task<UnderwriterModel> GetUnderWriterCases(BrokerDataReuqestModel request)
        {
            try
            {
                var URI = ConfigurationManager.AllUnderWriterCases;
                var requestMessage = JsonConvert.SerializeObject(request);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    UnderwriterModel JsonResult = null;
                    if (JsonParse.TryParseJson<UnderwriterModel>(responseString, out JsonResult))
                    {
                        UnderwriterCases dataValue = new UnderwriterCases();
                        dataValue.Data = responseString;
                        ConfigurationDatabase.Instance.InsertUnderwriterCases(dataValue);

                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetUnderWriterCases", ex);
            }

            return new UnderwriterModel();
        }

        /// <summary>
        /// Parses a `DashboardDetailsModel` but stores its raw text through
        /// `InsertUnderwriterCases`. Dashboard JSON and case JSON therefore go through the same
        /// insert.
        /// </summary>
        public async Task<DashboardDetailsModel> GetDashboardDetail(string brokerNumber)
        {
            try
            {
                var URI = ConfigurationManager.Getdashboarddetail;
                HttpResponseMessage response = await _client.GetAsync($"{URI}?brokerNumber={brokerNumber}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    DashboardDetailsModel JsonResult = null;
                    if (JsonParse.TryParseJson<DashboardDetailsModel>(responseString, out JsonResult))
                    {
                        UnderwriterCases dataValue = new UnderwriterCases();
                        dataValue.Data = responseString;
                        ConfigurationDatabase.Instance.InsertUnderwriterCases(dataValue);

                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is sent to App Center `Crashes` and also logged, under the
                // "GetUnderWriterCases" label.
                Crashes.TrackError(ex);
                CustomAnalytics.CustomExceptionLog("GetUnderWriterCases", ex);
            }

            return new DashboardDetailsModel();
        }

        /// <summary>
        /// A GET by broker number that stores nothing locally. It returns a new `CasesModel` on any
        /// failure.
        /// </summary>
        public async Task<CasesModel> GetAllCases(string brokerNumber)
        {
            try
            {
                var URI = ConfigurationManager.GetAllCases;
                HttpResponseMessage response = await _client.GetAsync($"{URI}?brokerNumber={brokerNumber}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    CasesModel JsonResult = null;
                    if (JsonParse.TryParseJson<CasesModel>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetAllCases", ex);
            }

            return new CasesModel();
        }

        /// <summary>
        /// Sends the broker number as the `brokerIds` parameter and returns the parsed `bool`. A
        /// failure also gives false, and exceptions are logged under "GetAllCases".
        /// </summary>
        public async Task<bool> IsEligibleBroker(string brokerNumber)
        {
            try
            {
                var URI = ConfigurationManager.eligiblebrokerdisplay;
                HttpResponseMessage response = await _client.GetAsync($"{URI}?brokerIds={brokerNumber}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    bool JsonResult = false;
                    if (JsonParse.TryParseJson<bool>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetAllCases", ex);
            }

            return false;
        }

        public async Task<List<PendingItemModel>> GetPendingItems(string QuoteId)
        {
            try
            {
                // The configured address is joined to "?quoteId={0}" before formatting. With id
                // "123", the request goes to that address followed by "?quoteId=123".
                HttpResponseMessage response = await _client.GetAsync(string.Format(ConfigurationManager.GetPendingItems + "?quoteId={0}", QuoteId));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<PendingItemModel> JsonResult = null;
                    if (JsonParse.TryParseJson<List<PendingItemModel>>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetPendingItems", ex);
            }

            return new List<PendingItemModel>();
        }

        /// <summary>
        /// Uses the same query shape as `GetPendingItems`. It returns an empty `EnrollmentModel` on
        /// failure, and its exceptions are logged under the "GetPendingItems" label.
        /// </summary>
        public async Task<EnrollmentModel> GetEnrolledEmployees(string QuoteId)
        {
            try
            {
                HttpResponseMessage response = await _client.GetAsync(string.Format(ConfigurationManager.GetEnrolledEmployees + "?quoteId={0}", QuoteId));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    EnrollmentModel JsonResult = null;
                    if (JsonParse.TryParseJson<EnrollmentModel>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetPendingItems", ex);
            }

            return new EnrollmentModel();
        }

        /// <summary>
        /// Posts the form with a new HttpClient to the share file upload address, not the shared
        /// client or its base address. Failures are only logged.
        /// </summary>
        public async Task UploadSharefile(MultipartFormDataContent form)
        {
            try
            {
                using HttpClient client = new HttpClient();
                // The address is a plain concatenation of the two configured values, so exactly
                // one of them must carry the separating slash. The response is never inspected, so
                // a refused upload goes unnoticed. The `using` disposes only the new client; the
                // form stays the caller's to dispose.
                await client.PostAsync(ConfigurationManager.ShareFileBaseUrl + ConfigurationManager.UnderwriterUploadFile, form);
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("SavePendingItemComments", ex);
            }
        }

        /// <summary>
        /// True only on a 200; a refused request or an exception gives false.
        /// </summary>
        public async Task<bool> SavePendingItemComments(List<PendingItemCommentRequest> pendingItemCommentRequests)
        {
            try
            {
                // `new Uri` throws on a relative value, and that exception ends in the catch and a
                // false result.
                Uri URI = new Uri(ConfigurationManager.UpdatePendingItemComment);
                // The whole list goes out as one JSON array in a single post. The response body is
                // never read.
                var requestMessage = JsonConvert.SerializeObject(pendingItemCommentRequests);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("SavePendingItemComments", ex);
            }

            return false;
        }

        /// <summary>
        /// A GET with no parameters. An empty list comes back on failure or when no links exist.
        /// </summary>
        public async Task<List<ShareFileModel>> GetShareFiles()
        {
            try
            {
                HttpResponseMessage response = await _client.GetAsync(ConfigurationManager.ShareFileLinks);

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<ShareFileModel> JsonResult = null;
                    if (JsonParse.TryParseJson<List<ShareFileModel>>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetShareFiles", ex);
            }

            return new List<ShareFileModel>();
        }

        public async Task<List<Plan>> GetPlansByPolicyNumbers(string quoteId)
        {
            try
            {
                // The id is sent under the lowercase name "quoteid", and exceptions are logged
                // under the "GetPendingItems" label.
                HttpResponseMessage response = await _client.GetAsync(string.Format(ConfigurationManager.GetPlansbyPolicyNumbers + "?quoteid={0}", quoteId));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<Plan> JsonResult = null;
                    if (JsonParse.TryParseJson<List<Plan>>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetPendingItems", ex);
            }

            return new List<Plan>();
        }

        public async Task<BrokerDetailModel> GetBrokerAccountDetails(string userId)
        {
            try
            {
                var URI = ConfigurationManager.BrokerDetail;
                // Adds the "/getbrokerwithuserId" path to the broker detail address and passes the
                // user id in the query.
                HttpResponseMessage response = await _client.GetAsync($"{URI}/getbrokerwithuserId?userId={userId}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    BrokerDetailModel JsonResult = null;
                    if (JsonParse.TryParseJson<BrokerDetailModel>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached on a non-200 response, a failed parse or any exception. The empty catch
            // above logs nothing, unlike the other methods here.
            return new BrokerDetailModel();
        }

        public async Task<BrokerDetailModel> GetBrokerDetail(string agencyNumber, string brokerNumber, string licenseNumber)
        {
            try
            {
                var URI = ConfigurationManager.BrokerDetail;
                // The agency, broker and license numbers all go raw into one query string.
                HttpResponseMessage response = await _client.GetAsync($"{URI}?agencyNumber={agencyNumber}&brokerNumber={brokerNumber}&licenseNumber={licenseNumber}");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // Unlike the other reads, this uses `JsonConvert.DeserializeObject` directly.
                    // Malformed JSON throws and ends in the empty model, while a body of "null" or
                    // an empty body returns null to the caller.
                    BrokerDetailModel apiResult = JsonConvert.DeserializeObject<BrokerDetailModel>(responseString);

                    return apiResult;
                }
            }
            catch (Exception ex)
            {
                // Reported both to App Center `Crashes` and to the custom log.
                Crashes.TrackError(ex);
                CustomAnalytics.CustomExceptionLog("GetBrokerDetail", ex);
            }

            return new BrokerDetailModel();
        }

        /// <summary>
        /// Returns true only on a 200; a refused request or an exception gives false.
        /// </summary>
        public async Task<bool> SaveBrokerDetail(UpdateBrokerModel brokerModel)
        {
            try
            {
                // Posts to the same broker detail address that the two lookups above read with
                // GET; only the HTTP method differs.
                var URI = ConfigurationManager.BrokerDetail;
                var requestMessage = JsonConvert.SerializeObject(brokerModel);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("SaveBrokerDetail", ex);
                // Returns the same false as the fall-through below, so a thrown exception and a
                // refused request look alike to the caller.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Posts the search request and parses a list of results. Exceptions are logged under the
        /// "GetUnderWriterCases" label.
        /// </summary>
        public async Task<List<SerachResponse>> SearchQuoteGroup(SearchRequest request)
        {
            try
            {
                var URI = ConfigurationManager.SearchQuoteGroup;
                var requestMessage = JsonConvert.SerializeObject(request);
                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(requestMessage, Encoding.UTF8, "application/json"));

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    List<SerachResponse> JsonResult = null;
                    if (JsonParse.TryParseJson<List<SerachResponse>>(responseString, out JsonResult))
                    {
                        return JsonResult;
                    }
                }
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("GetUnderWriterCases", ex);
            }

            return new List<SerachResponse>();
        }

        /// <summary>
        /// An App Center Analytics event is tracked before and after the post, named without the
        /// case's contents. True is returned only on a 200.
        /// </summary>
        public async Task<bool> CreateTicket(Case model)
        {
            try
            {
                var URI = ConfigurationManager.CreateTicket;
                var postBody = JsonConvert.SerializeObject(model);
                // This event fires before the post. A "CreateTicket" event without a matching
                // "CreateTicketResponse" marks a post that threw.
                Analytics.TrackEvent("CreateTicket");

                HttpResponseMessage response = await _client.PostAsync(URI, new StringContent(postBody, Encoding.UTF8, "application/json"));

                Analytics.TrackEvent("CreateTicketResponse");

                if (response.IsSuccessStatusCode && response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Logged under the "GetInforceQuotes" label, not the method's own name.
                CustomAnalytics.CustomExceptionLog("GetInforceQuotes", ex);
            }

            return false;
        }
    }
}
