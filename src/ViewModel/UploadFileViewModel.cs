/*
 * Collects files picked on the device and, on submit, posts them with the case's quote details as
 * one multipart form to the sale API's share upload. It then saves the pending item responses
 * through PendingItemsResponseViewModel. After an alert showing AlertMessage, it removes the page
 * beneath the upload page and pops, returning two steps back. SelectedQuoteModel, PendingItems and
 * Navigation must all be set before SubmitCommand runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using Plugin.FilePicker;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    /// <summary>
    /// Documents for a case's pending items: the chosen files go to the underwriter's share
    /// folder, then the responses are saved and e-mailed.
    /// </summary>
    public class UploadFileViewModel : BaseViewModel
    {
        public QuoteModel SelectedQuoteModel { get; set; }

        /// <summary>
        /// The pending items that the broker responded to.
        /// </summary>
        public List<PendingItemModel> PendingItems { get; set; }

        public string AlertMessage { get; set; }

        /// <summary>
        /// The navigation of the upload page, which is on the pending items page's navigation.
        /// </summary>
        public INavigation Navigation { get; set; }

        /// <summary>
        /// Only ever added to here, so every picked file stays in the upload.
        /// </summary>
        public ObservableCollection<SelectedFile> SelectedFiles { get; } = new ObservableCollection<SelectedFile>();

        private bool hasFile;
        public bool HasFile
        {
            get { return hasFile; }
            set { SetProperty(ref hasFile, value); }
        }

        public ICommand SelectFileCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // A cancelled pick yields null and changes nothing; each completed pick adds
                    // one more file.
                    var file = await CrossFilePicker.Current.PickFile();
                    if (file != null)
                    {
                        // A fresh Guid gives each entry its own Id, even when the same file is
                        // picked twice.
                        SelectedFiles.Add(new SelectedFile { Source = file, Id = System.Guid.NewGuid() });
                        HasFile = true;
                    }
                });
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsBusy = true;
                    var upload = new UnderwriterFileUploadModel
                    {
                        AppCode = ConfigurationManager.AppId,
                        UnderwriterName = SelectedQuoteModel.UnderWriterName,
                        BrokerNumber = SelectedQuoteModel.BrokerNumber,
                        QuoteNumber = SelectedQuoteModel.QuoteNumber,
                        Client = SelectedQuoteModel.Name
                    };
                    var form = new MultipartFormDataContent();
                    foreach (var property in typeof(UnderwriterFileUploadModel).GetProperties())
                    {
                        // The cast requires every property of the upload model to be a string.
                        // Each property becomes a text field named after it, and a null value is
                        // sent as an empty field.
                        form.Add(new StringContent((string)property.GetValue(upload) ?? ""), property.Name);
                    }
                    foreach (var file in SelectedFiles)
                    {
                        // Each file is sent from its byte array as a part named "files", keeping
                        // its file name.
                        form.Add(new ByteArrayContent(file.Source.DataArray), "files", file.Source.FileName);
                    }
                    // Awaited first, so the responses are saved only after the upload call
                    // returns.
                    await new SaleClient(ConfigurationManager.SaleAPIBaseUrl).UploadSharefile(form);
                    await new PendingItemsResponseViewModel().SaveComments(PendingItems, SelectedQuoteModel);
                    IsBusy = false;
                    // A quote without a name gives an empty alert title.
                    await Application.Current.MainPage.DisplayAlert(SelectedQuoteModel.Name ?? "", AlertMessage, "OK");
                    var navigation = Navigation;
                    // Removes the page just beneath the top, then pops the top, so a stack [A, B,
                    // upload] ends as [A]. The stack must hold at least two pages.
                    navigation.RemovePage(navigation.NavigationStack[navigation.NavigationStack.Count - 2]);
                    await navigation.PopAsync();
                });
            }
        }
    }
}
