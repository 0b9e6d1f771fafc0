/*
 * Sends an email model as JSON to the configured mail manager address through the shared base
 * client, which adds the session's bearer token when one is held.
 */
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.ServiceClients
{
    public class DashboardApiClient : BaseClient
    {
        public DashboardApiClient(string baseURI) : base(baseURI)
        {
        }

        /// <summary>
        /// True when the mail manager took the mail.
        /// </summary>
        public Task<bool> SendEmail(EmailModel emailModel)
        {
            return PostJson(ConfigurationManager.MailManager, emailModel, "SendEmail");
        }
    }
}
