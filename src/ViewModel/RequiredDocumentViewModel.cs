using System.Collections.ObjectModel;
using System.Windows.Input;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Views;
using Newtonsoft.Json;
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
        /// "True" goes on to submit the request by e-mail later; "False" uploads the attached
        /// files and submits the case.
        /// </summary>
        public ICommand SubmitRequestCommand
        {
            get
            {
                return new Command<string>(async (later) =>
                {
                    if (later == "True")
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new SubmitRequestPage(new SubmitRequestViewModel
                        {
                            SubmitViaEmail = true,
                            SubTypeRequestModel = SubTypeRequestModel,
                            Ticket = Ticket
                        }));
                        return;
                    }
                    IsBusy = true;
                    var files = await ServiceRequestFiles.Upload(SelectedFiles);
                    if (files == null)
                    {
                        IsBusy = false;
                        await Application.Current.MainPage.DisplayAlert("Error", "The files could not be uploaded", "OK");
                        return;
                    }
                    Ticket.Files = JsonConvert.SerializeObject(files);
                    Ticket.Status = "New";
                    await ServiceRequestTicket.Submit(Ticket);
                    IsBusy = false;
                });
            }
        }
    }
}
