using System.Collections.ObjectModel;
using System.Windows.Input;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Views;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// The document that a request needs: attach files and submit, or submit later by e-mail.
    /// </summary>
    public class RequiredDocumentViewModel : BaseViewModel
    {
        bool hasFile;
        bool showSendViaEmail = true;

        public Configuration.Schema.SubTypeRequest SubTypeRequestModel { get; set; }

        /// <summary>
        /// The case to submit: a new request, or an incomplete one being edited.
        /// </summary>
        public Case Ticket { get; set; }

        /// <summary>
        /// A new request, which may also be submitted later by e-mail; false when editing.
        /// </summary>
        public bool NotEditRequest { get; set; }

        public ObservableCollection<SelectedFile> SelectedFiles { get; } = new ObservableCollection<SelectedFile>();

        public bool HasFile
        {
            get { return hasFile; }
            set { SetProperty(ref hasFile, value); }
        }

        public bool ShowSendViaEmail
        {
            get { return showSendViaEmail; }
            set { SetProperty(ref showSendViaEmail, value); }
        }

        /// <summary>
        /// The page picks the file.
        /// </summary>
        public ICommand SelectAndUploadFileCommand
        {
            get
            {
                return new Command(() => MessagingCenter.Send(new CommandMessage(), "UploadRequiredDocMessage"));
            }
        }

        /// <summary>
        /// "True" goes on to submit the request later by e-mail; "False" goes on to submit it now
        /// with the attached files. Both ask for the addresses for follow-up.
        /// </summary>
        public ICommand SubmitRequestCommand
        {
            get
            {
                return new Command<string>(async (later) =>
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new SubmitRequestPage(new SubmitRequestViewModel
                    {
                        SubmitViaEmail = later == "True",
                        SubTypeRequestModel = SubTypeRequestModel,
                        Ticket = Ticket,
                        SelectedFiles = SelectedFiles
                    }));
                });
            }
        }
    }
}
