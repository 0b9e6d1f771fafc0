using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// Submits a request with the addresses for follow-up: now with its attached files, or with
    /// its document to follow by e-mail.
    /// </summary>
    public class SubmitRequestViewModel : BaseViewModel
    {
        string replyTo;
        string errorMessage;
        bool isInValidReplyTo;

        public bool SubmitViaEmail { get; set; }

        public Configuration.Schema.SubTypeRequest SubTypeRequestModel { get; set; }

        public Case Ticket { get; set; }

        /// <summary>
        /// The files attached to a request submitted now.
        /// </summary>
        public IEnumerable<SelectedFile> SelectedFiles { get; set; }

        public string SubmitLaterText
        {
            get { return "Please e-mail it to " + ConfigurationManager.AccountManagementEmail + " with the name of the group."; }
        }

        /// <summary>
        /// One or more e-mail addresses, separated by commas or semicolons.
        /// </summary>
        public string ReplyTo
        {
            get { return replyTo; }
            set { SetProperty(ref replyTo, value); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }

        public bool IsInValidReplyTo
        {
            get { return isInValidReplyTo; }
            set { SetProperty(ref isInValidReplyTo, value); }
        }

        /// <summary>
        /// With valid addresses the case is created: as incomplete, to be completed by the e-mail,
        /// or as new with its files uploaded.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(async () =>
                {
                    var addresses = (ReplyTo ?? "").Split(',', ';').Select(a => a.Trim()).Where(a => a != "").ToList();
                    ErrorMessage = addresses.Count == 0 ? "Please enter an email address"
                        : addresses.All(a => Regex.IsMatch(a, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) ? null : "Please enter a valid email address";
                    IsInValidReplyTo = ErrorMessage != null;
                    if (IsInValidReplyTo)
                    {
                        return;
                    }
                    IsBusy = true;
                    Ticket.AmReplyto = string.Join(";", addresses);
                    Ticket.Status = SubmitViaEmail ? "Incomplete" : "New";
                    if (!SubmitViaEmail)
                    {
                        var files = await ServiceRequestFiles.Upload(SelectedFiles);
                        if (files == null)
                        {
                            IsBusy = false;
                            await Application.Current.MainPage.DisplayAlert("Error", "The files could not be uploaded", "OK");
                            return;
                        }
                        Ticket.Files = JsonConvert.SerializeObject(files);
                    }
                    await ServiceRequestTicket.Submit(Ticket);
                    IsBusy = false;
                });
            }
        }
    }
}
