/*
 * Runs the provider search from the tabs page: picking a place by zip, city or device location,
 * typing a provider name for suggestions, searching, and adding chosen result locations to one of
 * the broker's groups. OpenSearch signs in, switches tab, runs AcceptbuttonCommand and types a
 * place. Type, Pick and SearchGroups then set view model properties as the page's entries would,
 * and wait for the asynchronous lookups. Pages are found through Current and asserted by type, and
 * what the add step stored is read back from StandInServer.Data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CarouselView.FormsPlugin.Abstractions;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using Plugin.ProXamTabs.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    public class ProviderSearchTests
    {
        readonly App app;

        public ProviderSearchTests()
        {
            app = TestPlatform.Start();
        }

        /// <summary>
        /// Reads the page the host shows now, so every use sees the latest navigation rather than a
        /// page saved earlier.
        /// </summary>
        Page Current => HostPlatform.CurrentPage(app);

        /// <summary>Signs in, opens the Provider Search tab and types the place.</summary>
        async Task<(ProviderSearchView Page, ProviderSearchViewModel ViewModel)> OpenSearch(string zipText)
        {
            // SignIn returns the page that holds the tab bar, and that page must hold exactly one
            // PXTabsView.
            var bar = Ui.All<PXTabsView>(await TestPlatform.SignIn(app)).Single();
            // Index 2 is the Provider Search tab.
            bar.Select(bar.Tabs[2]);
            await Ui.Until(() => Current is ProviderSearchView);
            var page = (ProviderSearchView)Current;
            var viewModel = (ProviderSearchViewModel)page.BindingContext;
            viewModel.AcceptbuttonCommand.Execute(null);
            viewModel.SelectedZipcity = zipText;
            // Place suggestions arrive asynchronously. Waiting for one that starts with the typed
            // text, such as 94110 for 9411, makes sure the list belongs to this query and is not
            // empty or stale.
            await Ui.Until(() => viewModel.CityZipcodeList.Any(z => z.DisplayCityZipcode.StartsWith(zipText)));
            return (page, viewModel);
        }

        /// <summary>Types the letters one by one and waits for the suggestions.</summary>
        static async Task Type(ProviderSearchViewModel viewModel, string text)
        {
            // Each prefix is set in turn, for example m, ma, mar, so the view model sees the text
            // grow the way a typing entry would send it.
            for (var i = 1; i <= text.Length; i++)
            {
                viewModel.SelectedProvider = text.Substring(0, i);
            }
            // Fewer than three letters bring no suggestions, so for those the wait ends at once
            // instead of timing out; the test with ma relies on this.
            await Ui.Until(() => viewModel.ProviderNames.Count > 0 || text.Length < 3);
        }

        /// <summary>Picks the suggestion, which closes the list with the name chosen.</summary>
        static async Task Pick(ProviderSearchViewModel viewModel, string name)
        {
            // Setting the selected item is handled asynchronously; the wait lasts until
            // ProviderNames holds the chosen name after the selection is processed.
            viewModel.SelectedProviderItem = viewModel.ProviderNames.First(p => p.DisplayName == name);
            await Ui.Until(() => viewModel.ProviderNames.Any(p => p.DisplayName == name));
        }

        /// <summary>Types into the group search; reading the text back, as its entry does, looks
        /// the broker's groups up.</summary>
        static async Task SearchGroups(AddProviderToGroupViewModel viewModel, string text)
        {
            viewModel.SearchGroupTextBox = text;
            // The getter is read on purpose and its value dropped, because reading the text is
            // what looks the groups up; without this line GroupList would never fill.
            _ = viewModel.SearchGroupTextBox;
            // Waits for a non-null list in which every name contains the text, so a list from an
            // earlier query does not count. An empty list also passes, since All is true on no
            // elements.
            await Ui.Until(() => viewModel.GroupList != null && viewModel.GroupList.All(g => g.Name.Contains(text)));
        }

        /// <summary>
        /// Clicks the one Button whose text is exactly Search; Single throws if there is none or
        /// more than one.
        /// </summary>
        static void Search(ProviderSearchView page) => Ui.Click(Ui.All<Button>(page).Single(b => b.Text == "Search"));

        async Task<ProviderSearchResultView> FoundNearZip(string name)
        {
            // The prefix 9411 brings 94110 among the places, and the first three letters of the
            // name then bring the suggestions to pick from.
            var (page, viewModel) = await OpenSearch("9411");
            viewModel.SelectedItem = viewModel.CityZipcodeList.Single(z => z.Zipcode == "94110");
            await Type(viewModel, name.Substring(0, 3));
            await Pick(viewModel, name);
            Search(page);
            await Ui.Until(() => Current is ProviderSearchResultView);
            return (ProviderSearchResultView)Current;
        }

        [Fact]
        public Task ProvidersAreFoundForANameNearAZip() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenSearch("9411");
            viewModel.SelectedItem = viewModel.CityZipcodeList.Single(z => z.Zipcode == "94110");
            Assert.Equal("94110", viewModel.Zipcode);

            await Type(viewModel, "mar");
            // Assert.Equal compares the sequences element by element, so the order of the
            // suggestions is checked too.
            Assert.Equal(new[] { "Maria Alvarez", "Marcus Allen" }, viewModel.ProviderNames.Select(p => p.DisplayName));
            await Pick(viewModel, "Maria Alvarez");
            Search(page);

            await Ui.Until(() => Current is ProviderSearchResultView);
            var results = (ProviderSearchResultViewModel)Current.BindingContext;
            // Picking a suggestion limits the results to that one provider, whose first location
            // is at the chosen zip.
            Assert.Equal("Maria Alvarez", results.Providers.Single().Name);
            Assert.Equal("94110", results.Providers[0].Locations[0].Zip);
        });

        [Fact]
        public Task CityOrDeviceLocationSetsThePlaceAndFacilitiesAreSearchedByName() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenSearch("San");
            Assert.Contains(viewModel.CityZipcodeList, z => z.City == "San Francisco");

            // A device position and a nearby placemark with a postal code are set first, so
            // LocationCommand can resolve the zip from them.
            Geolocation.Current = new Location { Latitude = 37.76, Longitude = -122.41 };
            Geocoding.Places.Add(new Placemark { Location = new Location { Latitude = 37.75, Longitude = -122.42 }, PostalCode = "94110" });
            viewModel.LocationCommand.Execute(null);
            await Ui.Until(() => viewModel.Zipcode == "94110");

            // Type index 1 switches the lookup to facilities, as the facility names expected below
            // show.
            viewModel.SelectedProviderTypeIndex = 1;
            await Type(viewModel, "mis");
            Assert.Equal(new[] { "Mission Bay Medical Center", "Mission Urgent Care" }, viewModel.ProviderNames.Select(p => p.DisplayName));
        });

        [Fact]
        public Task SearchNeedsANameThreeLettersAKnownNameAndAResult() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenSearch("9411");
            viewModel.SelectedItem = viewModel.CityZipcodeList.Single(z => z.Zipcode == "94110");
            // Selecting the other type and then back to 0 passes through the group's selection
            // change twice and ends on the first type, with the name still empty.
            var types = Ui.All<Plugin.InputKit.Shared.Controls.RadioButtonGroupView>(page).Single();
            types.SelectedIndex = 1;
            types.SelectedIndex = 0;
            Search(page);
            // Searching without a provider name only raises this alert; Alerts.Last reads the
            // newest one.
            await Ui.Until(() => HostPlatform.Alerts.Last().Contains("Please enter a Doctor or Facility Name"));

            await Type(viewModel, "ma");
            // Two letters start no lookup, so there is no change to wait for; a fixed delay gives
            // any stray lookup time to show before the list is checked empty.
            await Task.Delay(200);
            Assert.Empty(viewModel.ProviderNames);

            // A name typed but not picked from the suggestions does not start a search, and the
            // page stays current.
            viewModel.SelectedProvider = "Marta Nobody";
            Search(page);
            await Task.Delay(200);
            Assert.Same(page, Current);

            // The provider is picked near 89501, then the place is changed back to 94110, so the
            // search finds no result and shows the no-result alert.
            viewModel.SelectedZipcity = "89501";
            await Ui.Until(() => viewModel.Zipcode == "89501");
            await Type(viewModel, "owe");
            await Pick(viewModel, "Owen Marsh");
            viewModel.SelectedZipcity = "9411";
            await Ui.Until(() => viewModel.CityZipcodeList.Any(z => z.Zipcode == "94110"));
            viewModel.SelectedItem = viewModel.CityZipcodeList.Single(z => z.Zipcode == "94110");
            Search(page);
            await Ui.Until(() => HostPlatform.Alerts.Last().Contains("No Search Result Found!"));
        });

        [Fact]
        public Task ChosenLocationsAreCountedAndAddedToAGroup() => TestPlatform.OnMainThread(async () =>
        {
            var results = await FoundNearZip("Maria Alvarez");
            var viewModel = (ProviderSearchResultViewModel)results.BindingContext;
            // The result rows are the Buttons inside the carousel's content; the provider found
            // has two locations, hence two rows.
            var rows = Ui.All<Button>((View)Ui.All<CarouselViewControl>(results).Single().Content).ToList();
            Assert.Equal(2, rows.Count);
            // Each click toggles a row. Row 0 goes on, then row 1 goes on and off, which leaves
            // one chosen and Next(1); the fourth click chooses row 1 again, giving Next(2).
            Ui.Click(rows[0]);
            Ui.Click(rows[1]);
            Ui.Click(rows[1]);
            Assert.Equal("Next(1)", viewModel.NextButtonText);
            Ui.Click(rows[1]);

            // The action sheet answer is queued before the click that shows the sheet.
            HostPlatform.ActionSheetAnswers.Enqueue("Add Providers to group");
            Ui.Click(Ui.All<Button>(results).Single(b => b.Text == "Next(2)"));
            await Ui.Until(() => Current is AddProviderView);
            var add = (AddProviderToGroupViewModel)Current.BindingContext;
            await SearchGroups(add, "Sun");
            Assert.Equal(new[] { "Sunrise Bakery" }, add.GroupList.Select(g => g.Name));
            add.SelectedGroupItem = add.GroupList[0];
            Ui.Click(Ui.All<Button>(Current).Single(b => b.Text == "Next"));

            await Ui.Until(() => HostPlatform.Alerts.Last().Contains("Providers added into Sunrise Bakery successfully!"));
            var group = StandInServer.Data["Groups"].AsArray().Single(g => (int)g["Id"] == 3001);
            // Both chosen locations must be stored on group 3001; sorting first makes the check
            // independent of the order in which they were stored.
            Assert.Equal(new[] { 50001, 50002 }, group["ProviderLocations"].AsArray().Select(l => (int)l).OrderBy(l => l));
        });

        [Fact]
        public Task GroupNotAmongTheSuggestionsShowsItsError() => TestPlatform.OnMainThread(async () =>
        {
            var results = await FoundNearZip("Marcus Allen");
            Ui.Click(Ui.All<Button>((View)Ui.All<CarouselViewControl>(results).Single().Content).Single());
            HostPlatform.ActionSheetAnswers.Enqueue("Add Providers to group");
            Ui.Click(Ui.All<Button>(results).Single(b => b.Text == "Next(1)"));
            await Ui.Until(() => Current is AddProviderView);
            var add = (AddProviderToGroupViewModel)Current.BindingContext;
            await SearchGroups(add, "Bak");
            // On this page CityZipcodeList holds the group suggestions, checked here by its first
            // two names.
            Assert.Equal(new[] { "Bakery Supply Co", "Sunrise Bakery" }, add.CityZipcodeList.Select(g => g.Name).Take(2));
            await SearchGroups(add, "Sun");
            // A group is selected from the Sun results, then a new search replaces the
            // suggestions, so the selected group is no longer among them.
            add.SelectedGroupItem = add.GroupList[0];
            await SearchGroups(add, "Harborv");
            Assert.Equal("Harborview Hotel", add.GroupList.Single().Name);

            Ui.Click(Ui.All<Button>(Current).Single(b => b.Text == "Next"));

            // With a selection that is not in the current suggestions, Next only shows this alert,
            // and the page stays on AddProviderView.
            await Ui.Until(() => HostPlatform.Alerts.Last().Contains("Please select one group from suggested items!"));
            Assert.IsType<AddProviderView>(Current);
        });
    }
}
