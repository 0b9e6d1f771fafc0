/*
 * Backs a screen where the user searches census groups by typed text, picks one, and then adds a
 * list of provider locations to a group. Reading SearchGroupTextBox drives the search: when the
 * text is non-empty and no group was just picked, the getter starts populateGroups. That method
 * fetches groups through GetGroups once the text has at least 3 characters, fills CityZipcodeList
 * with up to 10 of them and keeps the full result in GroupList. Setting SelectedGroupItem hides
 * the list, raises IsGroupSelected and writes the chosen name back into the search text, so the
 * next getter read clears the flag instead of searching again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class AddProviderToGroupViewModel : BaseViewModel
    {
        #region private variables

        /// <summary>
        /// Set by the constructor and read by AddProviderToGroup to build one request per
        /// qualifying location.
        /// </summary>
        private List<Location> _providerLocationList;
        /// <summary>
        /// Holds every group from the last accepted search, while CityZipcodeList shows at most 10
        /// of them.
        /// </summary>
        private List<CensusGroupModel> _groupList;
        private CensusGroupModel _censusGroupModel;
        private bool _groupListVisible;
        private bool _isGroupSelected;
        /// <summary>
        /// Also serves as the current search text that populateGroups compares against.
        /// </summary>
        private string _searchGroupTextBox;
        private ObservableCollection<CensusGroupModel> _cityZipcodeList;
        #endregion
        #region Public Properties
        public List<Location> ProviderLocationList
        {
            get
            {
                return _providerLocationList;
            }
            set
            {
                SetProperty(ref _providerLocationList, value);
            }
        }
        public List<CensusGroupModel> GroupList
        {
            get { return _groupList; }
            set { SetProperty(ref _groupList, value); }
        }
        public CensusGroupModel censusGroupModel
        {
            get { return _censusGroupModel; }
            set
            {
                SetProperty(ref _censusGroupModel, value);
            }
        }
        #endregion
        #region Commands


        /// <summary>
        /// Each read builds a new Command; it only logs an analytics event and publishes
        /// "MoveBackEvent", leaving the navigation to whoever subscribes.
        /// </summary>
        public ICommand backCommand
        {
            get
            {
                return new Command(async () =>
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("AddProviderToGroupView", "backCommand");
                    MessagingCenter.Send(new CommandMessage("Success"), "MoveBackEvent");
                });
            }
        }
        #endregion
        #region public function
        /// <summary>
        /// CityZipcodeList must exist before any search runs, because the SearchGroupTextBox getter
        /// and populateGroups call Clear on it.
        /// </summary>
        public AddProviderToGroupViewModel(List<Location> providerLocationList)
        {
            ProviderLocationList = providerLocationList;
            CityZipcodeList = new ObservableCollection<CensusGroupModel>();
        }
        #endregion
        #region private properties
        private string _selectedGroup = string.Empty;
        private bool displayLable = true;

        #endregion
        /// <summary>
        /// Keeps values whose lowercase form starts with the lowercase text, then sorts them with
        /// the default string comparer; for text "ab" and values "Abc", "xab", "abd" the result is
        /// "Abc", "abd", and "xab" is dropped because it only contains the text.
        /// </summary>
        public Func<string, ICollection<string>, ICollection<string>> SortingAlgorithm { get; } = (text, values) =>
                            values.Where(x => x.ToLower().StartsWith(text.ToLower()))
                        .OrderBy(x => x)
                        .ToList();
        public string SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                SetProperty(ref _selectedGroup, value);
            }
        }
        /// <summary>
        /// The value is stored through SelectedGroupItemProperty; a non-null value that is not a
        /// CensusGroupModel makes the cast throw, while null keeps the old SelectedGroup but still
        /// hides the list and marks a selection.
        /// </summary>
        public object SelectedGroupItem
        {
            get { return GetValue(SelectedGroupItemProperty); }
            set
            {
                SetValue(SelectedGroupItemProperty, value);
                var seletedItem = (CensusGroupModel)value;
                if (seletedItem != null)
                {
                    SelectedGroup = seletedItem.Name;
                }
                GroupListVisible = false;
                // IsGroupSelected must be raised before the search text changes, so the getter's
                // next read takes the reset branch rather than starting a search for the chosen
                // name.
                IsGroupSelected = true;
                SearchGroupTextBox = SelectedGroup;
            }
        }
        public bool GroupListVisible
        {
            get { return _groupListVisible; }
            set
            {
                SetProperty(ref _groupListVisible, value);
            }
        }
        public bool IsGroupSelected
        {
            get { return _isGroupSelected; }
            set
            {
                SetProperty(ref _isGroupSelected, value);
            }
        }
        public bool DisplayLable
        {
            get { return displayLable; }
            set { SetProperty(ref displayLable, value); }
        }
        /// <summary>
        /// Text of 1 or 2 characters, or empty text, hides the list and shows the label without
        /// calling the service; any exception from the fetch is swallowed after IsBusy is cleared.
        /// </summary>
        private async Task populateGroups(string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text) && text.Length >= 3)
                {

                    IsBusy = true;
                    DisplayLable = false;
                    List<CensusGroupModel> data = await GetGroups(text);
                    // An answer for text that has changed since is dropped; the newer search fills
                    // the list.
                    if (text != _searchGroupTextBox)
                    {
                        return;
                    }

                    // A null or empty answer leaves the earlier list and its visibility as they
                    // were and only clears IsBusy.
                    if (data != null && data.Count > 0)
                    {
                        GroupListVisible = true;
                        // Names that start with the text (case-sensitive) come before those that
                        // only contain it. The sort is stable, so the service order is kept within
                        // each group. Only the first 10 are shown, while GroupList keeps every
                        // result.
                        var list = data.ToList().OrderByDescending(x => x.Name.StartsWith(text)).Take(10).ToList();
                        CityZipcodeList.Clear();
                        foreach (var item in list)
                        {
                            CityZipcodeList.Add(item);
                        }
                        GroupList = new List<CensusGroupModel>();
                        GroupList = data;
                    }
                    IsBusy = false;
                }
                else
                {
                    GroupListVisible = false;
                    IsBusy = false;
                    DisplayLable = true;
                }
            }
            catch
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Reading this property has side effects, so every binding read acts on the current text:
        /// empty text clears and hides the results, a fresh text starts a search, and the read
        /// right after a selection only resets the selection flag.
        /// </summary>
        public string SearchGroupTextBox
        {
            get
            {
                if (string.IsNullOrEmpty(_searchGroupTextBox))
                {
                    IsBusy = false;
                    this.CityZipcodeList.Clear();
                    GroupListVisible = false;
                }
                else if (!IsGroupSelected)
                {
                    IsBusy = true;
                    // The returned task is not awaited, so the getter returns at once and IsBusy
                    // stays true until populateGroups clears it.
                    this.populateGroups(_searchGroupTextBox);
                }
                else
                {
                    IsGroupSelected = false;
                    DisplayLable = true;
                }
                return _searchGroupTextBox;
            }

            set
            {
                SetProperty(ref _searchGroupTextBox, value);
            }
        }
        public ObservableCollection<CensusGroupModel> CityZipcodeList
        {
            get
            {
                return _cityZipcodeList;
            }

            set
            {
                SetProperty(ref _cityZipcodeList, value);
            }
        }
        /// <summary>
        /// Creates a new client against the group API on each call and sends the session's broker
        /// id as a string together with the search text.
        /// </summary>
        public async Task<List<CensusGroupModel>> GetGroups(string searchText)
        {
            var client = new CensusApiClient(GARVADEX.BrokerApp.Configuration.ConfigurationManager.CreateGroupApi);
            return await client.GetGroups(SessionManager.Instance.BrokerId.ToString(), searchText);
        }

        public static readonly BindableProperty SelectedGroupItemProperty = BindableProperty.Create(nameof(SelectedGroupItem), typeof(object), typeof(AddProviderToGroupViewModel));

        /// <summary>
        /// Locations with ProviderLocationId 0 or empty Networkids are skipped, and all the others
        /// go in one call with the same group id and list id; for ids 5, 0 and 7 with network ids
        /// "1", "2" and "", only location 5 is sent. True is returned once the call completes, and
        /// an exception from the client reaches the caller.
        /// </summary>
        public async Task<bool> AddProviderToGroup(int GroupId, string ProviderListUUID)
        {
            List<AddProviderRequestModel> AddProviderToGroupModelData = new List<AddProviderRequestModel>();
            foreach (var location in ProviderLocationList)
            {
                if(location.ProviderLocationId != 0 && !string.IsNullOrEmpty(location.Networkids))
                {
                    AddProviderRequestModel model = new AddProviderRequestModel();
                    model.MasterCensusGroupId = GroupId;
                    model.ProviderListUUID = ProviderListUUID;
                    model.ProviderLocationId = location.ProviderLocationId;
                    model.NetworkIds = location.Networkids;
                    AddProviderToGroupModelData.Add(model);
                }                
            }
            ProviderSearchClient ApiClient = new ProviderSearchClient(ConfigurationManager.ProviderSearchAPIBaseUrl);
            ProviderListUUID = await ApiClient.AddProviderToGroup(AddProviderToGroupModelData);
            return true;
        }
    }
}
