/*
 * Keeps the set of provider locations the user has picked from search results and shows that
 * choice on screen. SelectProvider toggles a location in ProviderLocationList by its
 * ProviderLocationId. It then updates the Next button caption with the running count and recolors
 * the tapped button to show whether that location is now picked. The list is created on the first
 * selection. The back command broadcasts a "BackEvent" message for whoever subscribes to it.
 */
using System.Collections.Generic;
using System.Linq;
using GARVADEX.BrokerApp.Infrastructure;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Configuration.Schema;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GARVADEX.BrokerApp.Enum;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.ServiceClients;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class ProviderSearchResultViewModel: BaseViewModel
    {
        /// <summary>
        /// Null until SelectProvider first runs. Entries are matched only by ProviderLocationId, so
        /// a second tap with any location carrying the same id removes the stored one.
        /// </summary>
        private List<Location> _providerLocationList;
        public List<Location> ProviderLocationList
        {
            get { return _providerLocationList; }
            set { SetProperty(ref _providerLocationList, value); }
        }

        private int carouselHeight = 450;
        private string _nextButtonText = "Next";
        ObservableCollection<Provider> _providers;
        public ProviderSearchResultViewModel()
        {
            Providers = new ObservableCollection<Provider>();
        }
        public int CarouselHeight
        {
            get { return carouselHeight; }
            set
            {
                carouselHeight = value;
                OnPropertyChanged("CarouselHeight");
            }
        }

        public ObservableCollection<Provider> Providers
        {
            get { return _providers; }
            set { SetProperty(ref _providers, value); }
        }

        public string NextButtonText
        {
            get { return _nextButtonText; }
            set { SetProperty(ref _nextButtonText, value); }
        }

        /// <summary>
        /// A new Command is built on every read. Running it only sends a "BackEvent" message
        /// carrying "Success", so any navigation is left to the subscriber.
        /// </summary>
        public ICommand backCommand
        {
            get
            {
                //back button 
                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success", null), "BackEvent");
                });
            }
        }

        /// <summary>
        /// Toggles the given location: an unpicked one is added and a picked one is removed.
        /// Example: tap A gives "Next(1)" and a sky blue button, tap B gives "Next(2)", and tapping
        /// A again removes it, shows "Next(1)" and turns A's button grey. Any exception is
        /// swallowed, so the method never throws to its caller.
        /// </summary>
        public void SelectProvider(Location location, Button currentButton)
        {
            try
            {
                var isAlreadySelected = false;
                var provider = location;
                if (ProviderLocationList == null)
                {
                    ProviderLocationList = new List<Location>();
                }

                var isSavedProviderLocation = ProviderLocationList.Where(x => x.ProviderLocationId == provider.ProviderLocationId).FirstOrDefault();

                if (isSavedProviderLocation == null)
                    ProviderLocationList.Add(provider);
                else
                {
                    ProviderLocationList.Remove(isSavedProviderLocation);
                    isAlreadySelected = true;
                }

                if (ProviderLocationList.Count > 0)
                {
                    NextButtonText = "Next(" + ProviderLocationList.Count + ")";
                    if (!isAlreadySelected)
                    {
                        currentButton.BackgroundColor = ConfigurationManager.LableSkyblue;
                        currentButton.TextColor = Color.White;
                    }
                    else
                    {
                        currentButton.BackgroundColor = Color.FromHex("#E0E0E0");
                        currentButton.TextColor = ConfigurationManager.BackgroundColorDark;
                    }

                }
                else
                {
                    // The list can only be empty here after a removal, so the tapped button always
                    // goes back to grey.
                    NextButtonText = "Next";
                    currentButton.BackgroundColor = Color.FromHex("#E0E0E0");
                    currentButton.TextColor = ConfigurationManager.BackgroundColorDark;
                }
            }
            catch { }

        }
    }
}
