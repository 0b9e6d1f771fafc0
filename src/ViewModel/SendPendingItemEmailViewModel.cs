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
        string subject;
        string mailBody;

        public string Subject { get => subject; set => SetProperty(ref subject, value); }

        public string MailBody { get => mailBody; set => SetProperty(ref mailBody, value); }

        public ICommand backCommand
        {
            get { return new Command(() => MessagingCenter.Send(new CommandMessage(""), "BackEvent")); }
        }

        public ICommand SendEmailCommand
        {
            get { return new Command(() => MessagingCenter.Send(new CommandMessage(""), "SendEmailEvent")); }
        }

        public async Task<bool> SendEmail(string toEmail)
        {
            IsBusy = true;
            var sent = await SendEmail(toEmail, MailBody, Subject);
            IsBusy = false;
            return sent;
        }
    }
}
