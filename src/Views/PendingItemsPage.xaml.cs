/*
 * Loads the selected quote's pending items when the page appears and waits for a
 * "SubmitPendingItems" message whose data picks "Attach" or "Submit". Both paths gather only the
 * items the user answered. "Attach" hands them to the upload page, while "Submit" saves them,
 * shows a confirmation, emails them and pops the page. The message subscription exists only while
 * the page is visible. A text-change handler recolours each answer box by its text length.
 */
using Plugin.GoogleAnalytics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Configuration;

namespace GARVADEX.BrokerApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingItemsPage : ContentPage
	{
        PendingItemsViewModel _viewModel;
        /// <summary>
        /// The caller must set SelectedQuoteModel on the view model, because OnAppearing and
        /// SubmitPendingItems both read it.
        /// </summary>
        public PendingItemsPage(PendingItemsViewModel viewModel)
		{
            GoogleAnalytics.Current.Tracker.SendView("PendingItemsViewModel");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, "");
            Title = "Pending Items";
            InitializeComponent();
        }

        /// <summary>
        /// Any command other than "Attach" or "Submit" passes the checks and then does nothing.
        /// </summary>
        private async Task SubmitPendingItems(string command) {
            // Neither branch runs without an underwriter address.
            if (string.IsNullOrEmpty(_viewModel.SelectedQuoteModel.UnderWriterEmail))
            {
                await DisplayAlert("", "Underwriter email does not exist.", "Ok");
                return;
            }
            List<PendingItemModel> respondItems = new List<PendingItemModel>();
            foreach (var item in _viewModel.PendingItems)
            {
                if (!string.IsNullOrEmpty(item.Response)) {
                    respondItems.Add(item);
                }
            }
            if (respondItems.Count == 0)
            {
                await DisplayAlert("", "Please respond for atleast one item.", "Cancel");
                return;
            }
            // The count is of all pending items, not only the answered ones: with 3 items and 1
            // answer the message starts "3 Pending items".
            string alertMessage = String.Format("{0} Pending items. Your response has been submitted! Underwriters typically respond in 24 hrs or less.", _viewModel.PendingItems.Count);
            if (command == "Attach")
            {
                // Nothing is saved or emailed here; the upload page gets the answered items and
                // the message.
                await Navigation.PushAsync(new UploadUnderwriterFilesPage(new UploadFileViewModel()
                {
                    SelectedQuoteModel = _viewModel.SelectedQuoteModel,
                    PendingItems = respondItems,
                    AlertMessage = alertMessage
                }));
            }
            else if (command == "Submit")
            {
              await  _viewModel.SaveComments(respondItems, _viewModel.SelectedQuoteModel);
                // A null or empty quote name gives an alert with an empty title.
                string name = string.IsNullOrEmpty(_viewModel.SelectedQuoteModel.Name) ? "" : _viewModel.SelectedQuoteModel.Name;
                await DisplayAlert(name, alertMessage, "OK");
               // The email goes only after the user dismisses the alert, and the page pops after
               // that.
               await  _viewModel.SendEmail(respondItems, _viewModel.SelectedQuoteModel);
                await Navigation.PopAsync();
            }
        }

        protected async override void OnAppearing()
        {
            _viewModel.IsBusy = true;
            await _viewModel.GetPendingItems(_viewModel.SelectedQuoteModel);
            _viewModel.IsBusy = false;
            // The page subscribes only after loading finishes, so messages sent during the load
            // are not handled.
            MessagingCenter.Subscribe<CommandMessage>(this, "SubmitPendingItems", async commandMessage => {
                 await SubmitPendingItems(commandMessage.Data.ToString());
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The page subscribes again on each appearance, so removing the subscription here
            // keeps repeat visits from adding a second handler.
            MessagingCenter.Unsubscribe<CommandMessage>(this, "SubmitPendingItems");
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            try
            {
                // The handler is detached while it changes colours and reattached in finally, even
                // if an exception is thrown.
                entry.TextChanged -= OnTextChanged;
                var parent = entry.Parent as Control.RoundedContentView;
                // A single character counts as empty: "a" keeps the default box colour, while "ab"
                // switches to the highlight colour.
                if (entry.Text.Length > 1)
                {
                    parent.BackgroundColor = Color.FromHex(ConfigurationManager.TextboxBackgroundColorOnTextChange);
                    entry.BackgroundColor = Color.FromHex(ConfigurationManager.TextboxBackgroundColorOnTextChange);
                }
                else
                {
                    parent.BackgroundColor = Color.FromHex(ConfigurationManager.BoxColor);
                    entry.BackgroundColor = Color.Transparent;
                    
                }
            }
            catch (Exception exs)
            {
                Console.WriteLine("Exception caught: {0}", exs);
            }
            finally{
                entry.TextChanged += OnTextChanged;
            }
        }
    }
}
