/*
 * Holds the subject and body of an underwriter e-mail. Both commands only broadcast BackEvent or
 * SendEmailEvent and leave what follows to the page. SendEmail takes the recipient from its caller
 * and wraps the base class send in the busy flag.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// An e-mail to a case's underwriter; the page does the back and send steps.
    /// </summary>
    public class SendPendingItemEmailViewModel : BaseViewModel
    {
        private string subject;
        public string Subject
        {
            get { return subject; }
            set { SetProperty(ref subject, value); }
        }

        private string mailBody;
        public string MailBody
        {
            get { return mailBody; }
            set { SetProperty(ref mailBody, value); }
        }

        public ICommand backCommand
        {
            get { return new Command(() => MessagingCenter.Send(new CommandMessage(""), "BackEvent")); }
        }

        public ICommand SendEmailCommand
        {
            get { return new Command(() => MessagingCenter.Send(new CommandMessage(""), "SendEmailEvent")); }
        }

        /// <summary>
        /// Overload of the inherited three-argument SendEmail; body and subject come from the bound
        /// properties, so they must be set before the call. Returns the base send's result
        /// unchanged.
        /// </summary>
        public async Task<bool> SendEmail(string toEmail)
        {
            IsBusy = true;
            var sent = await SendEmail(toEmail, MailBody, Subject);
            IsBusy = false;
            return sent;
        }
    }
}
