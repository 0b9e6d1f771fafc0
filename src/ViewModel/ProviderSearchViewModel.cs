/*
 * Drives a two-step provider search: the user first types a city or zip code, then a doctor or
 * facility name, and the chosen Zipcode is sent along with the name. Reading SelectedZipcity or
 * SelectedProvider, rather than setting them, starts the lookups through FillCityZipcodes and
 * GetProviderNames and shows or hides the suggestion lists. The IsCityZipcodeSelected and
 * IsSelected flags let a value chosen from a list pass through one read without starting another
 * lookup. Picks arrive through the SelectedItem and SelectedProviderItem setters, which store the
 * Zipcode or City used by the later name lookup. Back and location actions are signalled through
 * MessagingCenter messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using GARVADEX.BrokerApp.Infrastructure;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Helper;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Enum;
using System.Collections.Concurrent;
using GARVADEX.BrokerApp.Configuration.Schema;
using Plugin.GoogleAnalytics;
using System.Windows.Input;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class ProviderSearchViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private ObservableCollection<string> providerTypeList;
        public ObservableCollection<string> ProviderTypeList
        {
            get { return providerTypeList; }
            set { SetProperty(ref providerTypeList, value); }
        }

        /// <summary>
        /// Index into ProviderTypeList, where 0 is "Doctor" and 1 is "Facility". GetProviderNames
        /// casts it straight to ProviderTypeEnum, so the list order and the enum values must stay
        /// aligned.
        /// </summary>
        private int selectedProviderTypeIndex;
        public int SelectedProviderTypeIndex
        {
            get { return selectedProviderTypeIndex; }
            set
            {
                SetProperty(ref selectedProviderTypeIndex, value);
            }
        }

        private string facilityPlaceholder = "Enter Doctor Name";
        public string FacilityPlaceholder
        {
            get { return facilityPlaceholder; }
            set { SetProperty(ref facilityPlaceholder, value); }
        }

        /// <summary>
        /// One-shot flag. SelectedProviderItem sets it just before assigning SelectedProvider, so
        /// the next read of SelectedProvider hides the list instead of searching again, and that
        /// read clears the flag.
        /// </summary>
        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
        private bool showDisclaimer;
        public bool ShowDisclaimer
        {
            get { return showDisclaimer; }
            set { SetProperty(ref showDisclaimer, value); }
        }
        private bool showOptions;
        public bool ShowOptions
        {
            get { return showOptions; }
            set { SetProperty(ref showOptions, value); }
        }
        private bool isDoctorSelected=true;
        public bool IsDoctorSelected
        {
            get { return isDoctorSelected; }
            set { SetProperty(ref isDoctorSelected, value); }
        }
        private bool isFacilitySelected;
        public bool IsFacilitySelected
        {
            get { return isFacilitySelected; }
            set { SetProperty(ref isFacilitySelected, value); }
        }
        private bool isCityZipcodeSelected;
        public bool IsCityZipcodeSelected
        {
            get { return isCityZipcodeSelected; }
            set { SetProperty(ref isCityZipcodeSelected, value); }
        }
        private ObservableCollection<CityZipCodeModel> _cityZipcodeList;
        public ObservableCollection<CityZipCodeModel> CityZipcodeList
        {
            get { return _cityZipcodeList; }
            set { SetProperty(ref _cityZipcodeList, value); }
        }
        private ObservableCollection<ProviderNameModel> _providerNames;
        public ObservableCollection<ProviderNameModel> ProviderNames
        {
            get { return _providerNames; }
            set { SetProperty(ref _providerNames, value); }
        }

        private bool _cityZipCodeVisible;
        public bool CityZipCodeVisible
        {
            get { return _cityZipCodeVisible; }
            set { SetProperty(ref _cityZipCodeVisible, value); }
        }

        private bool _providerTypeRadioVisible;
        public bool ProviderTypeRadioVisible
        {
            get { return _providerTypeRadioVisible; }
            set { SetProperty(ref _providerTypeRadioVisible, value); }
        }

        /// <summary>
        /// Text from the last non-empty read of SelectedProvider. GetProviderNames compares against
        /// it before the getter overwrites it.
        /// </summary>
        public string OldSelectedProvider { get; set; }
        private string _selectedProvider;
        public string SelectedProvider
        {
            // Every read runs this logic, so whatever reads the property after a change, such as a
            // binding, starts the search. Example: typing "smit" after "smi" calls
            // GetProviderNames while OldSelectedProvider is still "smi", and then "smit" is
            // stored. Choosing a name from the list sets IsSelected first, so that read only hides
            // the list and clears the flags.
            get
            {
                if (String.IsNullOrEmpty(_selectedProvider))
                {
                    // If provider is blank, hide the bottom list
                    DoctorAndFacilityListVisible = false;
                    ProviderNames.Clear();
                    IsBusy = false;
                }
                else
                {
                    if (!IsSelected)
                    {
                        // Not awaited. The call runs up to its first await, including the length
                        // and OldSelectedProvider checks, before the next lines run, and the rest
                        // finishes later.
                        _ = GetProviderNames(_selectedProvider);
                        DoctorAndFacilityListVisible = true;
                        ProviderText = _selectedProvider;
                    }
                    else
                    {
                        IsSelected = DoctorAndFacilityListVisible = IsBusy = false;
                    }
                    OldSelectedProvider = _selectedProvider;
                }
                return _selectedProvider;
            }
            set { SetProperty(ref _selectedProvider, value); }
        }

        /// <summary>
        /// Hold the last typed text. FillCityZipcodes checks CityZipcodeText to drop a city answer
        /// whose text has changed in the meantime.
        /// </summary>
        public String ProviderText { get; set; }
        public String CityZipcodeText { get; set; }

        private string _selectedZipcity;
        public string SelectedZipcity
        {
            get
            {
                // Same read-driven pattern as SelectedProvider, for the location box. Clearing the
                // text resets the form: the lists and the type choice are hidden, and
                // SelectedProvider is set to "", whose next read also clears the provider names.
                if (String.IsNullOrEmpty(_selectedZipcity))
                {
                    CityZipcodeListVisible = DoctorAndFacilityListVisible = ProviderTypeRadioVisible = DoctorAndFacilityVisible = false;
                    IsBusy = false;

                    SelectedProvider = "";

                    ProviderNames.Clear();
                    CityZipcodeList.Clear();

                }
                else
                {
                    if (!IsCityZipcodeSelected)
                    {
                        CityZipcodeText = _selectedZipcity;
                        // Fire-and-forget. CityZipcodeText is stored first so the city branch can
                        // tell whether its answer is still current.
                        _ = FillCityZipcodes(_selectedZipcity);
                    }
                    else
                    {
                        // A value picked from the list was just written by SelectedItem, so this
                        // read only closes the list and clears the one-shot flag.
                        IsCityZipcodeSelected = CityZipcodeListVisible = IsBusy = false;

                    }
                }
                return _selectedZipcity;
            }
            set { SetProperty(ref _selectedZipcity, value); }
        }

        private bool _isZipcodeEnabled = true;
        public bool IsZipcodeEnabled
        {
            get { return _isZipcodeEnabled; }
            set { SetProperty(ref _isZipcodeEnabled, value); }
        }

        private bool _locationImageVisible = true;
        public bool LocationImageVisible
        {
            get { return _locationImageVisible; }
            set { SetProperty(ref _locationImageVisible, value); }
        }

        private string _locationImageSource = "maplocalization.png";
        public string LocationImageSource
        {
            get { return _locationImageSource; }
            set { SetProperty(ref _locationImageSource, value); }
        }

        private bool _doctorAndFacilityVisible;
        public bool DoctorAndFacilityVisible
        {
            get { return _doctorAndFacilityVisible; }
            set { SetProperty(ref _doctorAndFacilityVisible, value); }
        }

        private bool _doctorAndFacilityListVisible;
        public bool DoctorAndFacilityListVisible
        {
            get { return _doctorAndFacilityListVisible; }
            set { SetProperty(ref _doctorAndFacilityListVisible, value); }
        }

        private bool _cityZipcodeListVisible;
        public bool CityZipcodeListVisible
        {
            get { return _cityZipcodeListVisible; }
            set { SetProperty(ref _cityZipcodeListVisible, value); }
        }

        /// <summary>
        /// Case-insensitive prefix match, sorted with the default string ordering. For example,
        /// text "sp" against "Springfield" and "Aspen" keeps only "Springfield";
        /// SortingAlgorithmProvider below matches anywhere in the string, so it would keep both.
        /// </summary>
        public Func<string, ICollection<string>,ICollection<string>> SortingAlgorithm { get; } = (text, values) =>
                  (from x in values
                   where x.ToLower().StartsWith(text.ToLower())
                   orderby x
                   select x).ToList();

        private bool _redirectFromDashboard;
        public bool RedirectFromDashboard
        {
            get { return _redirectFromDashboard; }
            set { SetProperty(ref _redirectFromDashboard, value); }
        }

        private ObservableCollection<string> _cityZipcodes;
        public ObservableCollection<string> CityZipcodes
        {
            get { return _cityZipcodes; }
            set { SetProperty(ref _cityZipcodes, value); }
        }

        private bool _waitforzipcodeCalltocomplete;
        public bool WaitforzipcodeCalltocomplete
        {
            get { return _waitforzipcodeCalltocomplete; }
            set { SetProperty(ref _waitforzipcodeCalltocomplete, value); }
        }

        public string Zipcode { get; set; }
        public string City { get; set; }

        public Func<string, ICollection<string>, ICollection<string>> SortingAlgorithmProvider { get; } = (text, values) =>
                  (from x in values
                   where x.ToLower().Contains(text.ToLower())
                   orderby x
                   select x).ToList();
        /// <summary>
        /// Needs at least three characters; shorter text leaves the list and IsBusy as they are.
        /// Text made only of digits is treated as a zip code and looked up synchronously through
        /// ProviderHelper. Any other text is treated as a city name and looked up through the
        /// service.
        /// </summary>
        private async Task FillCityZipcodes(string text)
        {
            LocationImageSource = "maplocalization.png";
            if (text.Length >= 3)
            {
                IsBusy = true;
                if (text.All(char.IsDigit))
                {
                    //search by zipcode
                    IList<PostalCodes> PostalCodes = GARVADEX.BrokerApp.Helper.ProviderHelper.GetPostalCodesByZipCodes(text);
                    if (PostalCodes != null && PostalCodes.Count > 0)
                    {
                        CityZipcodeListVisible = true;
                        IsBusy = false;
                        CityZipcodeList.Clear();
                        bool isZipcode = false;
                        foreach (PostalCodes type in PostalCodes)
                        {
                            // Both the stored value and the label are the zip code itself.
                            CityZipcodeList.Add(new CityZipCodeModel() { Zipcode = type.ZipCode, DisplayCityZipcode = type.ZipCode });
                            // Example: typing "123" lists every match but finds no exact one, so
                            // the list stays open. Typing a full code that appears in the results
                            // closes the list, shows the doctor/facility choice and sets Zipcode
                            // without a tap.
                            if (type.ZipCode == text)
                                isZipcode = true;
                        }

                        if (isZipcode)
                        {
                            CityZipcodeListVisible = false;
                            ProviderTypeRadioVisible = DoctorAndFacilityVisible = true;
                            Zipcode = text;
                        }
                    }
                    else
                    {
                        CityZipcodeListVisible = IsBusy = false;
                    }
                }
                else
                {
                    //Search by city here
                    List<ProviderGeolocationModel> providerGeolocationModels = await GetProviderGeolocation(text);
                    if (providerGeolocationModels.Count > 0)
                    {
                        // The city lookup is awaited, so the user may have typed more in the
                        // meantime. Results are shown only if CityZipcodeText still equals the
                        // text they were requested for.
                        if (CityZipcodeText == text)
                        {
                            CityZipcodeListVisible = true;
                            IsBusy = false;
                            CityZipcodeList.Clear();
                            foreach (var item in providerGeolocationModels)
                            {
                                // The city name is stored in Zipcode as well, so a later provider
                                // search sends the city where a zip code would go.
                                CityZipcodeList.Add(new CityZipCodeModel() { City = item.City, Zipcode = item.City, DisplayCityZipcode = item.City });
                            }
                        }
                    }
                    else
                    {
                        IsBusy = false;
                    }
                }
            }
        }

        /// <summary>
        /// Stored only in the bindable property. The default collection passed to
        /// BindableProperty.Create is a single object, so every instance that never assigns this
        /// property reads the same collection.
        /// </summary>
        public SmartCollection<string> CityZipCodeSuggestions {
            get { return (SmartCollection<string>)GetValue(CityZipSuggestionsProperty); }
            set { SetValue(CityZipSuggestionsProperty, value); }
        }

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            // Runs when a city or zip suggestion is picked, and any non-null value that is not a
            // CityZipCodeModel throws on the cast. IsCityZipcodeSelected is set before
            // SelectedZipcity, so the next read of that property accepts the choice instead of
            // searching again. Null hides the type choice and the name section.
            set
            {
                SetValue(SelectedItemProperty, value);

                var cityZipsSelected = (CityZipCodeModel)value;
                DoctorAndFacilityVisible = false;
                if (cityZipsSelected != null)
                {
                    IsCityZipcodeSelected = true;
                    CityZipcodeListVisible = false;
                    SelectedZipcity = cityZipsSelected.DisplayCityZipcode;
                    ProviderTypeRadioVisible = true;
                    DoctorAndFacilityVisible = true;
                    // Empty values become "", so later calls get "" rather than null for Zipcode
                    // and City.
                    Zipcode = string.IsNullOrEmpty(cityZipsSelected.Zipcode) ? "" : cityZipsSelected.Zipcode;
                    City = string.IsNullOrEmpty(cityZipsSelected.City) ? "" : cityZipsSelected.City;
                }
                else
                {
                    DoctorAndFacilityVisible = false;
                    ProviderTypeRadioVisible = false;
                }
            }
        }
        

        /// <summary>
        /// Its signature matches a BindableProperty change callback. It hides the name sections on
        /// empty text and otherwise broadcasts the text as "populateZipCodeEvent". Any exception,
        /// such as from a null newvalue, is swallowed.
        /// </summary>
        static async void CityZipCodePropertyChangedAsync(BindableObject bindable, object oldvalue, object newvalue)
        {
            var mypage = (ProviderSearchViewModel)bindable;
            try
            {
                var providername = newvalue.ToString();
                if (providername.Length == 0)
                {
                    mypage.DoctorAndFacilityVisible = false;
                    mypage.DoctorAndFacilityListVisible = false;
                }
                else
                    MessagingCenter.Send<CommandMessage>(new CommandMessage(providername, null), "populateZipCodeEvent");
            }
            catch { }
        }

        public object SelectedTypeIndexChanged
        {
            get
            {
                return GetValue(SelectedTypeIndexProperty);
            }
            set
            {
                SetValue(SelectedTypeIndexProperty, value);
            }
        }

        private bool _waitforproviderCalltocomplete;
        public bool WaitforproviderCalltocomplete
        {
            get { return _waitforproviderCalltocomplete; }
            set { SetProperty(ref _waitforproviderCalltocomplete, value); }
        }

        public object SelectedProviderItem
        {
            get
            {
                return GetValue(SelectedProviderItemProperty);
            }
            // Setting IsSelected before SelectedProvider makes the following read of
            // SelectedProvider skip the name search. The list is hidden whether or not a name was
            // picked.
            set
            {
                SetValue(SelectedProviderItemProperty, value);
                var providerSelected = (ProviderNameModel)value;
                if (providerSelected != null)
                {
                    IsSelected = true;
                    SelectedProvider = providerSelected.DisplayName;
                }
                DoctorAndFacilityListVisible = false;
            }
        }


        private SmartCollection<string> _providerSuggestions;
        public SmartCollection<string> ProviderSuggestions
        {
            get { return (SmartCollection<string>)GetValue(ProviderSuggestionsProperty); }
            // Writes both the field and the bindable property, while the getter reads only the
            // bindable property.
            set
            {
                SetProperty(ref _providerSuggestions, value);
                SetValue(ProviderSuggestionsProperty, value);
            }
        }

        /// <summary>
        /// Broadcasts the new text as "populateProvidersEvent". Unlike the city and zip version, it
        /// also sends empty text.
        /// </summary>
        static async void ProviderPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var mypage = (ProviderSearchViewModel)bindable;
            try
            {
                var providername = newvalue.ToString();
                MessagingCenter.Send<CommandMessage>(new CommandMessage(providername, null), "populateProvidersEvent");
            }
            catch { }
        }
        /// <summary>
        /// Both lists are created here with one entry each. They must not be null, because the
        /// SelectedProvider and SelectedZipcity getters call Clear on them.
        /// </summary>
        public ProviderSearchViewModel()
        {
            ProviderTypeList = new ObservableCollection<string>();
            providerTypeList.Add("Doctor");
            providerTypeList.Add("Facility");

            ProviderNames = new ObservableCollection<ProviderNameModel>();
            ProviderNames.Add(new ProviderNameModel() { FirstName = "" });

            CityZipcodeList = new ObservableCollection<CityZipCodeModel>();
            CityZipcodeList.Add(new CityZipCodeModel() { DisplayCityZipcode = "test" });
        }

        /// <summary>
        /// SelectedItem, SelectedTypeIndexChanged and SelectedProviderItem default to null and bind
        /// two-way.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(ProviderSearchViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty SelectedTypeIndexProperty = BindableProperty.Create("SelectedTypeIndexChanged", typeof(object), typeof(ProviderSearchViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty CityZipSuggestionsProperty = BindableProperty.Create("CityZipCodeSuggestions", typeof(SmartCollection<string>), typeof(ProviderSearchViewModel), new SmartCollection<string>(), BindingMode.TwoWay);
        public static readonly BindableProperty SelectedProviderItemProperty = BindableProperty.Create("SelectedProviderItem", typeof(object), typeof(ProviderSearchViewModel), null, BindingMode.TwoWay);
        public static readonly BindableProperty ProviderSuggestionsProperty = BindableProperty.Create("ProviderSuggestions", typeof(SmartCollection<string>), typeof(ProviderSearchViewModel), new SmartCollection<string>(), BindingMode.TwoWay);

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
        public ICommand AcceptbuttonCommand
        {
            get
            {
                // The analytics event is sent each time the property is read, not when the command
                // runs. Running it hides the disclaimer and shows the options.
                GoogleAnalytics.Current.Tracker.SendEvent("ProviderSearchView", "AcceptbuttonCommand");
                return new Command(async () =>
                {
                    ShowOptions = true;
                    ShowDisclaimer = false;
                });
            }
        }

        public ICommand LocationCommand
        {
            get
            {
                // Same read-time analytics. Running the command sends "LocationEvent" with
                // "Success" for a subscriber to handle.
                GoogleAnalytics.Current.Tracker.SendEvent("ProviderSearchView", "LocationCommand");
                return new Command(async () =>
                {
                    MessagingCenter.Send<CommandMessage>(new CommandMessage("Success", null), "LocationEvent");
                });
            }
        }

        /// <summary>
        /// Returns the service list only when it is non-empty. Null, an empty list or any exception
        /// all produce a new empty list, so callers can read Count without a null check.
        /// </summary>
        public async Task<List<ProviderGeolocationModel>> GetProviderGeolocation(string searchText)
        {
            try
            {
                ProviderSearchClient providerSearchClient = new ProviderSearchClient(ConfigurationManager.ProviderSearchAPIBaseUrl);
                var providerGeolocationModels = await providerSearchClient.GetProviderGeolocation(searchText);
                if (providerGeolocationModels != null && providerGeolocationModels.Count > 0)
                {
                    return providerGeolocationModels;
                }
            }
            catch { }
            return new List<ProviderGeolocationModel>();
        }
		
		/// <summary>
		/// Entries with a non-empty FacilityName count as facilities. Index 0 returns every other
		/// entry, and any other index returns only the facilities.
		/// </summary>
		private List<ProviderNameModel> FilterProviderNames(List<ProviderNameModel> providerNames)
        {
            List<ProviderNameModel> facilities = providerNames.Where(x => !String.IsNullOrEmpty(x.FacilityName)).ToList();
            
            if(SelectedProviderTypeIndex == 0)
            {
                return providerNames.Except(facilities).ToList();
            }
            else
            {
                return facilities;
            }
        }

        /// <summary>
        /// Fills ProviderNames from the service, sending Zipcode, the default carrier, the enum
        /// name of the selected type and the text. Names are appended one at a time. Any exception
        /// only clears IsBusy and keeps whatever was already added.
        /// </summary>
        public async Task GetProviderNames(string searchValue)
        {
            try
            {
                // The service is called only when the search text has at least three characters
                // and no text was stored before, or it is longer than the previously stored text.
                // Deleting characters therefore does not start a new query.
                if (searchValue.Length >= 3)
                {
                    ProviderTypeEnum type = (ProviderTypeEnum)SelectedProviderTypeIndex;
                    if (String.IsNullOrEmpty(OldSelectedProvider) || OldSelectedProvider.Length < searchValue.Length)
                    {
                        // Cleared before the call, so the old names disappear while the request is
                        // running.
                        ProviderNames.Clear();
                        IsBusy = true;
                        ProviderSearchClient providerSearchClient = new ProviderSearchClient(ConfigurationManager.ProviderSearchAPIBaseUrl);
                        var providers = await providerSearchClient.GetProviderNames(Zipcode, ConfigurationManager.DefaultSelectedCarrier, type.ToString(), searchValue);
                        // An answer for text that has changed since is dropped, so two lookups in
                        // flight do not mix their names.
                        if (searchValue != _selectedProvider)
                        {
                            IsBusy = false;
                            return;
                        }

                        if (providers.Count > 0)
                        {
                            IsBusy = true;
                            int j = 0;
                            foreach (var item in providers)
                            {
                                j++;
                                ProviderNames.Add(item);
                                // After the last item is added, a background task waits 4000 ms
                                // before clearing IsBusy. The busy state therefore lasts about
                                // four seconds after the list fills, and this method does not
                                // finish until then.
                                if (j == providers.Count)
                                {
                                    IsBusy = true;
                                    await Task.Run(async () => {
                                        await Task.Delay(4000);
                                        IsBusy = false;
                                    });
                                }
                            }
                        }
                        else
                        {
                            IsBusy = false;
                        }
                    }
                }
            }
            catch
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns the service answer only when it is non-null and holds at least one provider.
        /// Otherwise, or on any exception, it returns a freshly constructed model.
        /// </summary>
        public async Task<GroupByProviderUIResponseModel> GetGroupByProviders(Models.ProviderNameModel providerNameModel, string ZipCode)
        {
            try
            {
                ProviderSearchClient providerSearchClient = new ProviderSearchClient(ConfigurationManager.ProviderSearchAPIBaseUrl);
                var groupByProviderUIResponseModel = await providerSearchClient.GetGroupByProviders(providerNameModel, ZipCode);
                if (groupByProviderUIResponseModel != null && groupByProviderUIResponseModel.Providers.Count > 0)
                {
                    return groupByProviderUIResponseModel;
                }
            }
            catch
            {
                
            }
            return new GroupByProviderUIResponseModel();            
        }
    }
}
