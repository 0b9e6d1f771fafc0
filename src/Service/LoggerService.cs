using System;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;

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
        public static Task EventLog(BrokerLogEvent logEvent, int referenceId = 0)
        {
            return new LoggerService().PostJson(ConfigurationManager.LogManager, new
            {
                SessionManager.Instance.UserId,
                EventId = (int)logEvent,
                Event = logEvent.ToString(),
                ReferenceId = referenceId,
                CreatedDate = DateTime.Now
            }, "EventLog");
        }
    }
}
