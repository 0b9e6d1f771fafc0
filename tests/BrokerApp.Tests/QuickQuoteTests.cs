/*
 * Walks the quick quote flow: the new quote form, the employee census, the carriers and rates page
 * with its Next choices, and the close icons. Quotes are created either through the form or
 * directly by CreatedQuote through QuoteService. Their stored state is read back from the server's
 * Quotes list by QuoteId. Pages are pushed on the app's navigation, and the tests wait on Ui.Top
 * or on view model flags because loading and saving run asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    public class QuickQuoteTests
    {
        readonly App app;

        public QuickQuoteTests()
        {
            app = TestPlatform.Start();
            TestPlatform.SignedIn();
        }

        /// <summary>
        /// Finds the stored quote by id; Single throws if no quote or more than one matches.
        /// </summary>
        static JsonObject StoredQuote(int quoteId) => StandInServer.Data["Quotes"].AsArray().OfType<JsonObject>().Single(q => (int)q["QuoteId"] == quoteId);

        /// <summary>
        /// Entries are told apart only by their placeholder text, which must be unique on the page.
        /// </summary>
        static Entry Field(Page page, string placeholder) => Ui.All<Entry>(page).Single(e => e.Placeholder == placeholder);

        async Task<(NewQuoteView Page, QuoteViewModel ViewModel)> OpenNewQuote()
        {
            var viewModel = new QuoteViewModel();
            var page = new NewQuoteView(viewModel);
            await Ui.Navigation(app).PushAsync(page);
            // The form counts as ready once it is not busy and at least one effective date button,
            // found by the slash in its text, has been drawn.
            await Ui.Until(() => !viewModel.IsBusy && Ui.All<Button>(page).Any(b => b.Text.Contains("/")));
            return (page, viewModel);
        }

        async Task<NewQuoteModel> CreatedQuote(string name)
        {
            // The effective date is always the first day of the following month in MM/01/yyyy
            // form, whatever day the test runs.
            var quote = new NewQuoteModel { QuoteName = name, GroupName = name, zipCode = "94103", CountyCode = "075", USState = "CA", sicCode = "5461", BrokerId = 11, EffectiveDate = DateTime.Today.AddMonths(1).ToString("MM/01/yyyy") };
            await new QuoteService().CreateQuote(quote);
            return quote;
        }

        [Fact]
        public Task QuoteIsCreatedFromTheFormsValues() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenNewQuote();
            Assert.Contains(Ui.All<Button>(page), b => b.Text == "Pacific Coast Insurance");
            var dates = Ui.All<Button>(page).Where(b => b.Text.Contains("/")).ToList();
            // Three effective dates are offered; the second is clicked below and must be the one
            // stored.
            Assert.Equal(3, dates.Count);

            Field(page, "Group Name").Text = "Blue Door Bakery";
            Field(page, "SIC Code").Text = "546";
            // Typing 546 brings SIC suggestions. Choosing a suggestion stores the bare code 5461,
            // without the text in parentheses.
            await Ui.Until(() => viewModel.SicCodeSuggestions.Contains("5461(Retail Bakeries)"));
            viewModel.SelectedItem = "5461(Retail Bakeries)";
            // The zip is first set to one outside the state and unfocused, then to a valid one.
            // The stored county then shows that the second lookup replaced the first.
            Field(page, "Zip Code").Text = "96161";
            Ui.Unfocus(Field(page, "Zip Code"));
            Field(page, "Zip Code").Text = "94103";
            Ui.Unfocus(Field(page, "Zip Code"));
            // Choosing the agency button makes its id, 502, the quote's agencyId.
            Ui.Click(Ui.All<Button>(page).Single(b => b.Text == "Pacific Coast Insurance"));
            Ui.Click(dates[1]);
            viewModel.NextCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app) is CensusView);
            var stored = StoredQuote(viewModel.NewQuoteModel.QuoteId);
            Assert.Equal(("Blue Door Bakery", "5461", "94103", "075", 502, dates[1].Text),
                ((string)stored["GroupName"], (string)stored["sicCode"], (string)stored["zipCode"], (string)stored["CountyCode"], (int)stored["agencyId"], (string)stored["EffectiveDate"]));
        });

        [Fact]
        public Task FormShowsTheErrorOfEachFieldThatIsWrong() => TestPlatform.OnMainThread(async () =>
        {
            var (page, viewModel) = await OpenNewQuote();

            // Next on an empty form turns on the error of every required field and leaves the form
            // on top.
            viewModel.NextCommand.Execute(null);
            Assert.True(viewModel.GroupNameErrorVisible && viewModel.SicCodeErrorVisible && viewModel.ZipCodeErrorVisible && viewModel.EffectiveErrorVisible);
            Assert.Same(page, Ui.Top(app));

            Field(page, "SIC Code").Text = "1";
            await Ui.Until(() => viewModel.SicCodeSuggestions.Count > 0);
            // The prefix 1 gives exactly ten suggestions here, the first being code 1521.
            Assert.Equal(10, viewModel.SicCodeSuggestions.Count);
            Assert.StartsWith("1521", viewModel.SicCodeSuggestions[0]);

            var zip = Field(page, "Zip Code");
            zip.Text = "96161";
            Ui.Unfocus(zip);
            // A zip that spans several counties fills the county picker with the select prompt
            // followed by its counties, in that order.
            Assert.Equal(new[] { ConfigurationManager.DropdownSelectText, "Nevada", "Placer" }, Ui.All<Picker>(page).Single().ItemsSource.Cast<string>());
            // An unknown zip sets ZipCodeInvalidErrorVisible. A known zip of another state sets
            // the state error and its text instead.
            zip.Text = "99999";
            Ui.Unfocus(zip);
            Assert.True(viewModel.ZipCodeInvalidErrorVisible);
            zip.Text = "89501";
            Ui.Unfocus(zip);
            Assert.Equal((true, "This is not a CA Zip Code."), (viewModel.ZipCodeStateErrorVisible, viewModel.ZipCodeStateErroText));

        });

        [Fact]
        public Task CensusMembersAreAddedWithTheirAgeAndTheQuoteRenamed() => TestPlatform.OnMainThread(async () =>
        {
            var quote = await CreatedQuote("Census Cafe");
            var viewModel = new CensusViewModel(quote);
            await Ui.Navigation(app).PushAsync(new CensusView(viewModel));
            // Four employees at average age 45 become four members aged 45, and the group name
            // gets -Age:45-EEs:4 appended.
            viewModel.NumberofEmployees = 4;
            viewModel.AvgAgeofEmployees = 45;

            viewModel.NextCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app) is CarrierAndRatesView);
            var stored = StoredQuote(quote.QuoteId);
            Assert.Equal("Census Cafe-Age:45-EEs:4", (string)stored["GroupName"]);
            Assert.Equal(new[] { 45, 45, 45, 45 }, stored["Members"].AsArray().Select(m => (int)m["Age"]));
            // Every member must get a non-zero Id back once the census is saved.
            Assert.All(viewModel.QuoteMembers, m => Assert.NotEqual(0, m.Id));
        });

        async Task<CarrierAndRatesViewModel> OpenRates(NewQuoteModel quote, int age)
        {
            // Two members, EE(1) and EE(2), share one age, so each plan's premium is twice the
            // rate for one member.
            var members = Enumerable.Range(1, 2).Select(i => new QuoteMember { Id = i, Age = age, LastName = $"EE({i})" }).ToList();
            var viewModel = new CarrierAndRatesViewModel(members, quote);
            await app.MainPage.Navigation.PushAsync(new CarrierAndRatesView(viewModel));
            // Waits until the carriers are set and loading has finished; an empty list is not
            // null, so it also ends the wait.
            await Ui.Until(() => viewModel.CarrierAndRates != null && !viewModel.IsBusy);
            return viewModel;
        }

        [Fact]
        public Task RatesForTheCensusAreShownSavedAndFilteredByTier() => TestPlatform.OnMainThread(async () =>
        {
            var quote = await CreatedQuote("Rates Roastery");
            Ui.Navigation(app);
            var viewModel = await OpenRates(quote, 45);
            var page = (CarrierAndRatesView)Ui.Top(app);

            var anthem = viewModel.CarrierAndRates.First();
            // The premium range is worked out from the two members: each rate is multiplied by
            // 1.278, rounded to cents and doubled. For example, 310 gives 396.18 per member and
            // 792.36 in all, and 468 gives 598.10 and 1,196.20.
            Assert.Equal(("Anthem Blue Cross", "http://127.0.0.1:5080/carrierlogos/anthem.png", $"${2 * Math.Round(310 * 1.278m, 2):N2} - ${2 * Math.Round(468 * 1.278m, 2):N2}", "Anthem Bronze PPO 6300"),
                (anthem.CarrierName, anthem.CarrierLogo, anthem.MonthlyPremium, anthem.LowestCostBasedOn));
            Assert.Contains("Anthem Blue Cross", HostPlatform.VisibleTexts(page));
            // Opening the rates stores the selected carriers on the quote with the ids in the
            // order 1, 3, 8, 5.
            Assert.Equal(new[] { 1, 3, 8, 5 }, StoredQuote(quote.QuoteId)["SelectedCarriers"]["SelectedCarriersData"]["SelectedCarriersModelList"].AsArray().Select(c => (int)c["CarrierId"]));

            // Clicking Gold keeps only the carriers that have Gold plans, and only those plans;
            // clicking it again clears the filter and all four carriers come back.
            Ui.Click(Ui.All<Button>(page).Single(b => b.Text == "Gold"));
            Assert.Equal(new[] { "Anthem Blue Cross", "Blue Shield", "Kaiser Permanente" }, viewModel.CarrierAndRates.Select(c => c.CarrierName));
            Assert.All(viewModel.CarrierAndRates.SelectMany(c => c.Plans), p => Assert.Equal("Gold", p.MetalTypeTierName));
            Ui.Click(Ui.All<Button>(page).Single(b => b.Text == "Gold"));
            Assert.Equal(4, viewModel.CarrierAndRates.Count);
        });

        [Fact]
        public Task NextSharesOpensQuoteLiteStartsAgainOrGoesBack() => TestPlatform.OnMainThread(async () =>
        {
            var quote = await CreatedQuote("Next Nursery");
            var navigation = Ui.Navigation(app);
            // Two plain pages are pushed first, so the stack below the rates page has pages for
            // Create a new Quote to pop.
            await navigation.PushAsync(new ContentPage { Title = "Group" });
            await navigation.PushAsync(new ContentPage { Title = "Census" });
            var viewModel = await OpenRates(quote, 40);

            HostPlatform.ActionSheetAnswers.Enqueue("Share this Quote");
            // Each NextCommand shows the action sheet and follows the answer queued just before
            // it.
            viewModel.NextCommand.Execute(null);
            await Ui.Until(() => HostPlatform.Shared.Any(s => s.Subject == "Next Nursery"));

            HostPlatform.ActionSheetAnswers.Enqueue("Open in SelbeLor Lite");
            viewModel.NextCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app) is InAppBrowserCode);
            // The copy is the last quote stored and names the original through CopiedFrom; the
            // browser must open that copy's summary.
            var copy = StandInServer.Data["Quotes"].AsArray().Last();
            Assert.Equal(quote.QuoteId, (int)copy["CopiedFrom"]);
            Assert.Equal($"http://127.0.0.1:5080/quotelite-web/summary/{(int)copy["QuoteId"]}", ((BrowserViewModel)Ui.Top(app).BindingContext).BrowserSource);
            // Pops the browser to get back to the rates page for the next choice.
            await navigation.PopAsync();

            HostPlatform.ActionSheetAnswers.Enqueue("Create a new Quote");
            viewModel.NextCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app) is NewQuoteView);
            // Create a new Quote pops down to the root and pushes a new quote form, leaving only
            // Start and Quick Quote on the stack.
            Assert.Equal(new[] { "Start", "Quick Quote" }, navigation.NavigationStack.Select(p => p.Title));

            // A Census page and a new rates page are pushed again so the last choice starts from
            // the same kind of stack.
            await navigation.PushAsync(new ContentPage { Title = "Census" });
            viewModel = await OpenRates(quote, 40);
            HostPlatform.ActionSheetAnswers.Enqueue("Go To Dashboard");
            viewModel.NextCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app).Title == "Start");
        });

        [Fact]
        public Task CloseIconsLeaveTheFlow() => TestPlatform.OnMainThread(async () =>
        {
            var quote = await CreatedQuote("Close Corner");
            var navigation = Ui.Navigation(app);
            // The close icon is the first toolbar item; activating it through IMenuItemController
            // runs it the way a tap would.
            await navigation.PushAsync(new NewQuoteView(new QuoteViewModel()));
            ((IMenuItemController)Ui.Top(app).ToolbarItems[0]).Activate();
            await Ui.Until(() => Ui.Top(app).Title == "Start");

            await navigation.PushAsync(new ContentPage { Title = "Group" });
            await navigation.PushAsync(new ContentPage { Title = "Census" });
            // From the rates page the close icon also leaves the whole flow, not just the top
            // page.
            await OpenRates(quote, 30);
            ((IMenuItemController)Ui.Top(app).ToolbarItems[0]).Activate();
            await Ui.Until(() => Ui.Top(app).Title == "Start");
        });
    }
}
