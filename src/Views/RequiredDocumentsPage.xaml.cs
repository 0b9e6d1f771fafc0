/*
 * Lets the user pick document files, list them in the view model's SelectedFiles, and show each
 * one as a removable chip. When the page appears it subscribes to "UploadRequiredDocMessage", and
 * when it disappears it unsubscribes, so the picker only opens while the page is on screen. A
 * picked file first passes an extension check. It then gets a new Guid, which is stored both on
 * the list entry and in its chip's ClassId. Tapping a chip's action image finds the entry by that
 * Guid and removes it, and HasFile is cleared once the list is empty.
 */
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequiredDocumentsPage : ContentPage
    {
        RequiredDocumentViewModel viewModel;
        /// <summary>
        /// The view model becomes the binding context before InitializeComponent, so bindings
        /// created from the XAML pick it up.
        /// </summary>
        public RequiredDocumentsPage(RequiredDocumentViewModel _viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("RequiredDocumentsPage");
            viewModel = _viewModel;
            BindingContext = viewModel;
            InitializeComponent();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the Unsubscribe in OnDisappearing, so the page stops reacting to the
            // message once it is hidden.
            MessagingCenter.Subscribe<CommandMessage>(this, "UploadRequiredDocMessage", (commandMessage) =>
             {
                 UploadFileMessage();
             });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "UploadRequiredDocMessage");
        }
        async void UploadFileMessage()
        {
            try
            {
                var filedata = await CrossFilePicker.Current.PickFile();
                // A null result leaves the list, the chips and HasFile unchanged.
                if (filedata != null)
                {
                    SelectedFile model = new SelectedFile();
                    model.Source = filedata;
                    model.Id = Guid.NewGuid();
                    var uploadedFileName = filedata.FileName;
                    if (!CheckFileType(uploadedFileName))
                    {
                        await DisplayAlert("", "Please upload PDF, Excel, Word, Jpg, Mp4 files", "Ok");
                        return;
                    }
                    // The entry and its chip share model.Id, which is the only link used later to
                    // remove the entry.
                    viewModel.SelectedFiles.Add(new SelectedFile()
                    {
                        Source = filedata,
                        Id = model.Id
                    });
                    // Names longer than 12 characters are cut to their first 12 plus "...". For
                    // example, "annual_report.pdf" (17 characters) becomes "annual_repor...".
                    var chipView = new MaterialChip
                    {
                        Text = String.IsNullOrEmpty(filedata.FileName) ?
                                    "" :
                                    filedata.FileName.Length > 12 ?
                                    uploadedFileName.Substring(0, 12) + "..." :
                                    filedata.FileName,
                        BackgroundColor = Configuration.ConfigurationManager.ButtonLighGrey,
                        TextColor = Color.Black,
                        Padding = 0,
                        ActionImage = "closeIcon.png",
                        ClassId = (model.Id).ToString(),
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };
                    chipView.ActionImageTapped += MaterialChip_ActionImageTapped;
                    Fileslayout.Children.Add(chipView);


                    viewModel.HasFile = true;

                }
            }
            catch (Exception ex)
            {
                // Any exception from picking, checking or adding is only logged, so the user sees
                // no alert.
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }
        bool CheckFileType(string fileName)
        {
            // Lower-casing makes the match case-insensitive, so "Scan.JPG" passes. An extension
            // not listed below falls through to false.
            string fileExtn = Path.GetExtension(fileName).ToLower();
            switch (fileExtn)
            {
                case ".pdf":
                    return true;
                case ".jpg":
                    return true;
                case ".mp4":
                    return true;
                case ".doc":
                case ".docm":
                case ".docx":
                    return true;
                case ".xlsx":
                case ".xlsm":
                case ".xlsb":
                    return true;
                case ".png":
                    return true;
            }
            return false;
        }
        private void MaterialChip_ActionImageTapped(object sender, EventArgs e)
        {
            MaterialChip chip = sender as MaterialChip;
            // The chip is hidden rather than removed from Fileslayout. Its ClassId is parsed back
            // into a Guid to find the matching entry.
            chip.IsVisible = false;
            var id = chip.ClassId;
            var delItem = viewModel.SelectedFiles.Where(k => k.Id == new Guid(id))
                .FirstOrDefault();
            if (delItem != null)
            {
                viewModel.SelectedFiles.Remove(delItem);
            }
            // HasFile turns false only when the last entry is removed.
            if (viewModel.SelectedFiles.Count == 0)
            {
                viewModel.HasFile = false;
            }
        }
    }
}
