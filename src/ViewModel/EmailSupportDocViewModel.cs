/*
 * Backs the page that e-mails a case owner with attachments. The select command only broadcasts a
 * message, so SelectedFiles is filled from outside this class. The attach command uploads
 * SelectedFiles through ServiceRequestFiles and appends the returned file URIs to the message as
 * an HTML list. It then sends the result with the base view model's SendEmail. On success it
 * broadcasts AttacheDocumentMessage, confirms and pops two pages; on failure it only shows an
 * alert.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// An e-mail to a case owner with files: the files are uploaded and their links sent.
    /// </summary>
    public class EmailSupportDocViewModel : BaseViewModel
    {
        bool hasFile;
        Color uploadFileButtonBGColor = ConfigurationManager.PrimaryColor;

        public string EmailMessage { get; set; }

        public string Subject { get; set; }

        public string ToEmail { get; set; }

        public ObservableCollection<SelectedFile> SelectedFiles { get; } = new ObservableCollection<SelectedFile>();

        public bool HasFile
        {
            get { return hasFile; }
            set { SetProperty(ref hasFile, value); }
        }

        public Color UploadFileButtonBGColor
        {
            get { return uploadFileButtonBGColor; }
            set { SetProperty(ref uploadFileButtonBGColor, value); }
        }

        /// <summary>
        /// The page picks the file.
        /// </summary>
        public ICommand SelectAndUploadFileCommand
        {
            get
            {
                // Sends UploadFileMessage and returns at once; SelectedFiles and HasFile are not
                // changed here.
                return new Command(() => MessagingCenter.Send(new CommandMessage(), "UploadFileMessage"));
            }
        }

        /// <summary>
        /// Uploads the files and e-mails the message with their links; then both e-mail pages
        /// close.
        /// </summary>
        public ICommand AttacheDocumentCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    var files = await ServiceRequestFiles.Upload(SelectedFiles);
                    // Short-circuits: a null upload result skips the e-mail and leaves sent false.
                    // Otherwise the links follow two HTML breaks, one per line; files a and b give
                    // "msg<br><br>Attached files:<br>a<br>b".
                    var sent = files != null && await SendEmail(ToEmail, EmailMessage + "<br><br>Attached files:<br>" + string.Join("<br>", files.files.Select(f => f.fileUri)), Subject);
                    // Cleared on both outcomes, so the busy indicator is gone before either alert
                    // shows.
                    IsBusy = false;
                    if (!sent)
                    {
                        await Application.Current.MainPage.DisplayAlert("", "An Error occured while sending email", "Ok");
                        return;
                    }
                    // Reached only after a successful send, because the failure path returns
                    // above.
                    MessagingCenter.Send(new CommandMessage(), "AttacheDocumentMessage");
                    await Application.Current.MainPage.DisplayAlert("", "Email Sent", "Ok");
                    // Pops twice, so the navigation stack must hold at least two pages above the
                    // page to return to.
                    await Application.Current.MainPage.Navigation.PopAsync();
                    await Application.Current.MainPage.Navigation.PopAsync();
                });
            }
        }
    }
}
