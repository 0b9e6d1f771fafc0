/*
 * Code-behind for a page where the user attaches files to a support email. When a
 * "UploadFileMessage" arrives while the page is showing, a file picker opens. The picked file goes
 * into the view model's SelectedFiles under a new Guid, and a removable chip carrying that Guid in
 * its ClassId is added to Fileslayout. Tapping the chip's action image removes the file with that
 * Guid, and once none remain, HasFile and the button colour are reset. Subscriptions are made in
 * OnAppearing and dropped in OnDisappearing.
 */
using Plugin.FilePicker;
using System;
using System.Collections.Generic;
using System.Linq;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailSupportDocumentPage : ContentPage
    {
        private EmailSupportDocViewModel _viewModel;
        public EmailSupportDocumentPage(EmailSupportDocViewModel viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("EmailSupportDocumentPage");
            _viewModel = viewModel;
            BindingContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Runs as async void, so all failures are caught and logged here; a cancelled pick returns
        /// null and changes nothing.
        /// </summary>
        private async void UploadFileMessage()
        {
            try
            {
                var fileData = await CrossFilePicker.Current.PickFile();
                if (fileData == null)
                    return;

                SelectedFile imagefile = new SelectedFile
                {
                    Source = fileData,
                    Id = Guid.NewGuid()
                };

                // This entry reuses the chip's Guid, which is how the tap handler later finds it
                // from the chip's ClassId.
                var selectedFile = new SelectedFile
                {
                    Source = fileData,
                    Id = imagefile.Id
                };
                _viewModel.SelectedFiles.Add(selectedFile);

                var attachedFileName = fileData.FileName;

                // Names over 12 characters are cut to 12 plus "...", e.g. "quarterly_report.pdf"
                // shows as "quarterly_re..."; null or empty names show no text.
                var chip = new XF.Material.Forms.UI.MaterialChip
                {
                    BackgroundColor = ConfigurationManager.BackgroundColor,
                    ActionImage = "close.jpg",
                    Text = string.IsNullOrEmpty(fileData.FileName) ? "" : (fileData.FileName.Length > 12 ? $"{attachedFileName.Substring(0, 12)}..." : fileData.FileName),
                    TextColor = Color.Black,
                    Padding = 0,
                    ClassId = imagefile.Id.ToString(),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Stays the secondary colour while any file is attached; it goes back to primary
                // only when the list empties.
                _viewModel.UploadFileButtonBGColor = ConfigurationManager.SecondaryColor;
                chip.ActionImageTapped += MaterialChip_ActionImageTapped;
                Fileslayout.Children.Add(chip);
                _viewModel.HasFile = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on every appearance, so the matching unsubscribe in OnDisappearing keeps
            // handlers from stacking.
            MessagingCenter.Subscribe<CommandMessage>(this, "UploadFileMessage", (e) =>
            {
                UploadFileMessage();
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "AttacheDocumentMessage", async (e) =>
            {
            });
        }
        private void MaterialChip_ActionImageTapped(object sender, EventArgs e)
        {

            var deletedChip = sender as XF.Material.Forms.UI.MaterialChip;
            // The chip is only hidden, not removed from Fileslayout.
            deletedChip.IsVisible = false;
            var classId = deletedChip.ClassId;
            // The ClassId string is parsed back to the Guid given at creation; no match yields
            // null, and nothing is removed.
            var file = _viewModel.SelectedFiles.Where(k => k.Id == new Guid(classId)).FirstOrDefault();

            if (file != null)
            {
                _viewModel.SelectedFiles.Remove(file);
            }

            if (_viewModel.SelectedFiles.Count == 0)
            {
                _viewModel.HasFile = false;
                _viewModel.UploadFileButtonBGColor = ConfigurationManager.PrimaryColor;
            }
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<CommandMessage>(this, "UploadFileMessage");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "AttacheDocumentMessage");
        }
    }
}
