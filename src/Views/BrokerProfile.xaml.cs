/*
 * A Xamarin.Forms page for editing a broker's details, backed by a BrokerProfileViewModel that
 * holds the data and does the loading, validation and saving. While the page is shown it listens
 * for "SaveBrokerDetail" messages, and each time it appears it clears every field error flag and
 * then loads the states and the broker detail in turn. A "Save" message runs the view model's save
 * and confirms success with an alert. Selecting an agency copies its name and number into the view
 * model, and focus events on the postal code entries trigger the physical and mailing address
 * checks.
 */
using System;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrokerProfile : ContentPage
    {
        /// <summary>
        /// Assigned only by the constructor that takes a view model; every handler below reads it.
        /// </summary>
        private BrokerProfileViewModel _viewModel;
        public BrokerProfile()
        {
            InitializeComponent();          
          
        }

        public BrokerProfile(BrokerProfileViewModel viewModel)
        {
            // The empty back button title leaves only the arrow on a page pushed on top of this
            // one.
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("BrokerProfile");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, "");
            this.Title = "Broker Profile";
            InitializeComponent();
        }

        /// <summary>
        /// Only the exact, case-sensitive text "Save" triggers a save. A false result from the view
        /// model shows no alert here.
        /// </summary>
        async Task SaveBrokerDetail(string command)
        {
            if (command == "Save")
            {
                var result = await _viewModel.SaveBrokerDetail();
                if (result)
                {
                    await DisplayAlert("", "Broker detail updated successfully.", "Ok");
                }
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Subscribing here, before the loads, and unsubscribing in OnDisappearing keeps one
            // handler per visible page, even when the user leaves while the page is loading.
            MessagingCenter.Subscribe<CommandMessage>(this, "SaveBrokerDetail", async (commandMessage) =>
            {
                await SaveBrokerDetail(commandMessage.Data.ToString());
            });
            // Clears all thirteen error flags so that validation messages from an earlier visit
            // are not shown again.
            _viewModel.LastNameErrorVisible = false;
            _viewModel.FirstNameErrorVisible = false;
            _viewModel.AddressErrorVisible = false;
            _viewModel.EmailErrorVisible = false;
            _viewModel.PhoneNumberErrorVisible = false;
            _viewModel.PhysicalAddress1ErrorVisible = false;
            _viewModel.PCityErrorVisible = false;
            _viewModel.PZipcodeErrorVisible = false;
            _viewModel.PStateErrorVisible = false;
            _viewModel.MailingAddress1ErrorVisible = false;
            _viewModel.MailingCityErrorVisible = false;
            _viewModel.MailingZipcodeErrorVisible = false;
            _viewModel.MailingStateErrorVisible = false;
            // The two loads run one after the other, so GetBrokerDetail starts only after
            // GetStates has finished.
            await _viewModel.GetStates();
            await _viewModel.GetBrokerDetail();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "SaveBrokerDetail");
        }
        private void AgencyListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A deselection (a null item) or an item that is not an Agency leaves the view model
            // unchanged.
            var selectedItem = e.SelectedItem as Agency;
            if (selectedItem != null)
            {
                _viewModel.ShowFilterList = false;
                _viewModel.IsAgencySelected = true;
                // A null agency name or number is stored as "" instead.
                _viewModel.AgencyName = string.IsNullOrEmpty(selectedItem.AgencyName) ? "" : selectedItem.AgencyName;
                _viewModel.AgencyNumber = string.IsNullOrEmpty(selectedItem.AgencyNumber) ? "" : selectedItem.AgencyNumber;
            }
        }

        private async void ValidateStateByPostalCode(object sender, FocusEventArgs e)
        {
            await _viewModel.ValidatePostalCode();
        }

        private async void ValidateMailingStateByPostalCode(object sender, FocusEventArgs e)
        {
            await _viewModel.ValidateMailingPostalCode();
        }
    }

}
