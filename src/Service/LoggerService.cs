using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Newtonsoft.Json;

namespace GARVADEX.BrokerApp.Service
{
    /// <summary>
    /// Records which parts of the app the signed-in user opens.
    /// </summary>
    public class LoggerService : BaseClient
    {
        /// <summary>
        /// Posts the event, with the id of what it concerns, to the log manager. Failures are
        /// only reported, so logging never stops the screen that asked for it.
        /// </summary>
        public static async Task EventLog(BrokerLogEvent logEvent, int referenceId = 0)
        {
            try
            {
                var requestMessage = JsonConvert.SerializeObject(new
                {
                    SessionManager.Instance.UserId,
                    EventId = (int)logEvent,
                    Event = logEvent.ToString(),
                    ReferenceId = referenceId,
                    CreatedDate = DateTime.Now
                });
                await new LoggerService()._client.PostAsync(ConfigurationManager.LogManager, new StringContent(requestMessage, Encoding.UTF8, "application/json"));
            }
            catch (Exception ex)
            {
                CustomAnalytics.CustomExceptionLog("EventLog", ex);
            }
        }
    }
}
