/*
 * A Xamarin.Forms page for the first step of a quick quote. It collects a group name, a SIC code
 * with a suggestion list, a zip code with county lookup, an agency and an effective date, and
 * offers a Next button. The UI is built in code from the constructor. Agency and date buttons are
 * filled in OnAppearing, and only while their layouts are still empty. The page and QuoteViewModel
 * share state two ways: bindings for error flags, IsBusy and IsButtonEnabled, and direct writes
 * from event handlers to zipCodeText, postalCodeModel, groupNameText and EffectiveDate. Back, Next
 * and SIC lookup arrive as MessagingCenter messages, which are subscribed in OnAppearing and
 * dropped in OnDisappearing. Next checks the county choice, runs CreateQuote and then pushes
 * CensusView.
 */
using Microsoft.AppCenter.Crashes;
using Plugin.GoogleAnalytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public class NewQuoteView : ContentPage
    {
        /// <summary>
        /// Page state lives here. It is also the BindingContext, so every string path passed to
        /// SetBinding names a property on it.
        /// </summary>
        private QuoteViewModel _viewModel;
        /// <summary>
        /// Holds one vertical StackLayout per agency, each wrapping a single button. The agency
        /// click handler's two nested loops depend on that shape.
        /// </summary>
        private WrapLayout agencyWrapLayout;
        /// <summary>
        /// Holds a horizontal StackLayout per date, which wraps a StackLayout, which wraps the
        /// button. The date click handler's three nested loops depend on that shape.
        /// </summary>
        private WrapLayout effectiveDateWrapLayout;
        /// <summary>
        /// Records from the last zip lookup. The county picker handler searches them by county and
        /// state name.
        /// </summary>
        private List<PostalCodeModel> postalCodes;
        /// <summary>
        /// Set true when a lookup returns more than one record and false when it returns exactly
        /// one; other paths leave it unchanged. NextEvent reads it to decide whether a county must
        /// be chosen.
        /// </summary>
        private Boolean CountySelectionApplicable;
        /// <summary>
        /// A field rather than a local because NextEvent reads its selection and recolors it.
        /// </summary>
        private Picker countyPicker;

        /// <summary>
        /// BindingContext is set before InitializeComponents, so the bindings created there resolve
        /// against the view model straight away.
        /// </summary>
        public NewQuoteView(QuoteViewModel viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("NewQuoteView");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            var closeItem = new ToolbarIcon();
            // The parameter is the number of pages CloseItem_Clicked closes. A value of "1"
            // removes nothing below this page and just pops it.
            closeItem.CommandParameter = "1";
            closeItem.Clicked += CloseItem_Clicked;
            ToolbarItems.Add(closeItem);
            Title = "Quick Quote";
            // The busy flag stays set until OnAppearing has loaded the agencies and dates.
            _viewModel.IsBusy = true;
            // Starts empty so the county picker handler has a list to query before the first
            // lookup.
            postalCodes = new List<PostalCodeModel>();
            try
            {
                InitializeComponents();
            }
            catch (Exception est)
            {

            }

        }
        /// <summary>
        /// Reads the page count from the toolbar item's CommandParameter. It removes count - 1
        /// pages beneath this one, then pops this page. For example, "3" removes the page below
        /// twice and then pops, so three pages leave the stack. Errors are reported to App Center.
        /// </summary>
        public void CloseItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                int count = Convert.ToInt32((sender as ToolbarItem).CommandParameter);
                for (int i = 1; i < count; i++)
                {
                    // Index Count - 2 is the page just below the top. Each removal moves the next
                    // lower page into that slot.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                }
                Navigation.PopAsync();
            }
            catch (Exception exception)
            {
                Crashes.TrackError(exception);
            }
        }
        /// <summary>
        /// Answers the "BackEvent" message. It clears the shared busy flag, then pops this page.
        /// </summary>
        private async Task BackEvent()
        {
            try
            {
                _viewModel.IsBusy = false;
                await Navigation.PopAsync();

            }
            catch (Exception est)
            {

            }
        }
        /// <summary>
        /// Answers the "NextEvent" message. Every exit path, whether blocked, successful, failed or
        /// thrown, sets IsButtonEnabled back to true. Busy is cleared on every path past the county
        /// check.
        /// </summary>
        private async Task NextEvent()
        {
            try
            {
                // Blocks the next step when the zip maps to several counties and none is chosen,
                // or when the picker still shows the placeholder entry. The picker turns red and
                // the button is re-enabled so the broker can retry. A zip of one county hides the
                // picker, and its old entry no longer counts.
                if ((CountySelectionApplicable && _viewModel.postalCodeModel == null) || (CountySelectionApplicable && countyPicker.SelectedItem != null && countyPicker.SelectedItem.ToString() == ConfigurationManager.DropdownSelectText))
                {
                    countyPicker.Focus();
                    countyPicker.BackgroundColor = Color.Red;
                    _viewModel.IsButtonEnabled = true;
                    return;
                }
                _viewModel.IsBusy = true;
                if (await _viewModel.CreateQuote())
                {
                    // The NewQuoteModel filled by CreateQuote becomes the input of the census
                    // step.
                    await Navigation.PushAsync(new CensusView(new CensusViewModel(_viewModel.NewQuoteModel)));
                    // Busy is cleared only after the push has finished.
                    _viewModel.IsBusy = false;
                    _viewModel.IsButtonEnabled = true;

                }
                else
                {
                    _viewModel.IsBusy = false;
                    _viewModel.IsButtonEnabled = true;
                }
            }
            catch (Exception ex)
            {
                _viewModel.IsBusy = false;
                _viewModel.IsButtonEnabled = true;
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Builds the whole control tree. Bindings name view-model properties as strings, so a
        /// renamed property leaves its binding inert with no compile error.
        /// </summary>
        private void InitializeComponents()
        {
            BackgroundColor = ConfigurationManager.BackgroundColor;



            var txtGroupName = new MaterialEntry("Group Name")
            {
                BackgroundColor = Color.Transparent,
            };
            // Keeps the group name to 50 characters by dropping the last one. Setting entry.Text
            // raises TextChanged again, so pasting 60 characters trims one per event until 50
            // remain. groupNameText is written only for non-empty text.
            txtGroupName.TextChanged += (sender, evenargs) =>
            {
                try
                {
                    var entry = (Entry)sender;
                    var str = entry.Text;
                    if (str.Length > 50)
                    {
                        str = str.Remove(str.Length - 1);
                        entry.Text = str;
                    }

                    if (string.IsNullOrEmpty(entry.Text))
                    {
                        _viewModel.GroupNameErrorVisible = true;
                    }
                    else
                    {
                        _viewModel.groupNameText = entry.Text;
                        _viewModel.GroupNameErrorVisible = false;
                    }



                }
                catch
                {

                }
            };
            var lblGroupNameError = new Label
            {
                Text = "Group Name can't be empty.",
                TextColor = Color.Red,
                FontSize = 12
            };
            // The group name error label's visibility follows GroupNameErrorVisible, which the
            // handler above sets.
            lblGroupNameError.SetBinding(IsVisibleProperty, "GroupNameErrorVisible");



            var grpNameStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                { txtGroupName,
                    lblGroupNameError
                }
            };

            var txtSICCode = new MaterialEntry("SIC Code")
            {
                BackgroundColor = Color.Transparent,
            };
            // Entry.Text binds two-way by default, so typing writes SicCodeEntry on the view
            // model. Suggestions come back through the populatSicCodeEvent message.
            txtSICCode.SetBinding(Entry.TextProperty, "SicCodeEntry");

            #region populate

            // Shows the "Code(Description)" strings in SicCodeSuggestions. Its visibility comes
            // from SuggestionListVisible, and a tapped row goes to the view model's SelectedItem.
            var sicCodeSuggestList = new ListView
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 250,
                ItemsSource = _viewModel.SicCodeSuggestions,
                SeparatorVisibility = SeparatorVisibility.Default,
                ItemTemplate = new DataTemplate(() =>
                {
                    var button = new Label
                    {
                        FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Light" :
                                Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null,
                        FontSize = 20,
                        TextColor = Color.Black,
                    };
                    // The path "." binds the label to the item itself, which is a plain string.
                    button.SetBinding(Label.TextProperty, ".");
                    return new ViewCell
                    {
                        Height = 50,
                        View = new StackLayout()
                        {
                            BackgroundColor = Color.Transparent,
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(10, 0, 10, 0),
                            Children = {

                    button
                }
                        }
                    };
                })
            };

            sicCodeSuggestList.SetBinding(IsVisibleProperty, "SuggestionListVisible");
            sicCodeSuggestList.SetBinding(ListView.SelectedItemProperty, "SelectedItem");

            #endregion

            var lblsicCodeError = new Label
            {
                Text = "SIC Code can't be empty.",
                TextColor = Color.Red,
                FontSize = 12
            };
            lblsicCodeError.SetBinding(IsVisibleProperty, "SicCodeErrorVisible");


            var lblZipError = new Label
            {
                TextColor = Color.Red,
                FontSize = 12
            };
            // Both the text and the visibility come from the view model. They are set when the
            // zip's state differs from the agency's state.
            lblZipError.SetBinding(IsVisibleProperty, "ZipCodeStateErrorVisible");
            lblZipError.SetBinding(Label.TextProperty, "ZipCodeStateErroText");
            var lblZipCodeError = new Label
            {
                Text = "Zip Code can't be empty.",
                TextColor = Color.Red,
                FontSize = 12
            };
            lblZipCodeError.SetBinding(IsVisibleProperty, "ZipCodeErrorVisible");


            var lblZipCodeInalidError = new Label
            {
                Text = "Invalid Zip Code",
                TextColor = Color.Red,
                FontSize = 12
            };
            lblZipCodeInalidError.SetBinding(IsVisibleProperty, "ZipCodeInvalidErrorVisible");

            // Shows "County, State" for a single match, or only the state when there are several
            // matches. The county picker handler also reads its text as the state to match.
            var countyAndStateName = new BrokerLabel("")
            {
                IsVisible = false,
                FontSize = 16
            };
            // Created hidden and red. It is shown only after a lookup that returns several
            // counties.
            countyPicker = new Picker()
            {
                IsVisible = false,
                BackgroundColor = Color.Red
            };

            // Clears the red highlight, then resolves the chosen county. The placeholder entry
            // turns it red again and clears postalCodeModel. For example, with the label "Texas"
            // and "Harris" picked, it takes the record with county Harris and state Texas,
            // comparing both case-insensitively.
            countyPicker.SelectedIndexChanged += (sender, e) =>
            {
                try
                {
                    countyPicker.BackgroundColor = Color.Transparent;
                    var picker = (Picker)sender;
                    if (picker == null || picker.SelectedItem == null)
                    {
                        return;
                    }
                    var itemText = picker.SelectedItem.ToString();
                    // Matches the placeholder with a case-insensitive Contains, so any county name
                    // containing that text is treated as the placeholder too.
                    if (itemText.ToLower().Contains(ConfigurationManager.DropdownSelectText.ToLower()))
                    {
                        countyPicker.BackgroundColor = Color.Red;
                        _viewModel.postalCodeModel = null;
                        return;
                    }
                    // FirstOrDefault yields null when no pair matches, which leaves NextEvent
                    // blocking.
                    _viewModel.postalCodeModel = postalCodes.Where(x => x.County.ToLower() == itemText.ToLower() && x.StateName.ToLower() == countyAndStateName.Text.ToLower()).FirstOrDefault();
                }
                catch
                {

                }
            };
            var txtZipCode = new MaterialEntry("Zip Code")
            {

                Keyboard = Keyboard.Numeric

            };
            // Runs on every keystroke. It hides all zip errors, the county label and the picker,
            // clears zipCodeText and disables Next. Next comes back on only when the Unfocused
            // lookup finds records. Text with five or more characters, such as "12345", is checked
            // against the regex; "1234" is not.
            txtZipCode.TextChanged += async (sender, args) => {
                try
                {
                    _viewModel.IsBusy = true;
                    _viewModel.IsButtonEnabled = false;
                    _viewModel.ZipCodeErrorVisible = false;
                    _viewModel.ZipCodeInvalidErrorVisible = false;
                    _viewModel.zipCodeText = string.Empty;
                    _viewModel.ZipCodeStateErrorVisible = false;
                    countyAndStateName.Text = "";
                    countyAndStateName.IsVisible = false;
                    countyPicker.IsVisible = false;
                    var entry = (Entry)sender;
                    if (!string.IsNullOrEmpty(entry.Text) && entry.Text.Length > 4)
                    {
                        // zipCodeText was just cleared, so after a keystroke it holds text only
                        // when the text is at least five characters long.
                        validateZipCode(entry.Text);
                    }
                    _viewModel.IsBusy = false;
                   
                }
                catch
                {
                    _viewModel.IsBusy = false;
                }

            };

            // Looks up postal records when the zip entry loses focus. The lookup is gated on
            // length and on ZipCodeErrorVisible. The regex result only drives its own error label.
            txtZipCode.Unfocused += async (sender, e) =>
            {
                try
                {
                    if (!e.IsFocused)
                    {
                        var zipcode = ((Entry)sender).Text;
                        if (!string.IsNullOrEmpty(zipcode))
                        {
                            validateZipCode(zipcode);
                            // Reset before the lookup so the picker handler cannot match records
                            // from the previous zip. It also stays empty when the text is too
                            // short for a lookup.
                            postalCodes = new List<PostalCodeModel>();
                            if (zipcode != null && zipcode.Length > 4 && !_viewModel.ZipCodeErrorVisible)
                            {
                                postalCodes = await _viewModel.GetPostalCodes(zipcode);
                                // There are three outcomes: exactly one record, several records,
                                // or none/null, which shows the invalid-zip label.
                                if (postalCodes != null && postalCodes.Count == 1)
                                {
                                    _viewModel.IsButtonEnabled = true;
                                    countyPicker.IsVisible = false;
                                    CountySelectionApplicable = false;
                                    _viewModel.postalCodeModel = postalCodes.FirstOrDefault();
                                    countyAndStateName.IsVisible = true;
                                    countyAndStateName.Text = _viewModel.postalCodeModel.County + ", " + _viewModel.postalCodeModel.StateName;
                                    // Runs only when an agency state code is set. For example,
                                    // agency "TX" with a record whose StateCode is "CA" shows
                                    // "This is not a TX Zip Code." Next stays enabled in that
                                    // case.
                                    if (!string.IsNullOrEmpty(_viewModel.SelectedAgencyStateCode) && _viewModel.SelectedAgencyStateCode != _viewModel.postalCodeModel.StateCode)
                                    {
                                        _viewModel.ZipCodeStateErrorVisible = true;
                                        _viewModel.ZipCodeStateErroText = "This is not a " + _viewModel.SelectedAgencyStateCode + " Zip Code.";
                                    }
                                    else
                                    {
                                        _viewModel.ZipCodeStateErrorVisible = false;
                                    }
                                }
                                else if (postalCodes != null && postalCodes.Count > 1)
                                {
                                    _viewModel.postalCodeModel = null;
                                    List<string> pickerList = new List<string>();
                                    // The placeholder sits at index 0, and counties follow in
                                    // lookup order. Picker index i therefore matches postalCodes[i
                                    // - 1].
                                    pickerList.Add(ConfigurationManager.DropdownSelectText);
                                    foreach (var item in postalCodes)
                                    {
                                        pickerList.Add(item.County);

                                    }
                                    CountySelectionApplicable = true;

                                    if (countyPicker == null)
                                        countyPicker = new Picker();
                                    countyPicker.ItemsSource = pickerList;
                                    // Shows the placeholder. If this raises SelectedIndexChanged,
                                    // the picker handler turns the picker red and clears
                                    // postalCodeModel before the assignment below sets it again.
                                    countyPicker.SelectedIndex = 0;
                                    countyPicker.IsVisible = true;
                                    countyAndStateName.IsVisible = true;
                                    // The picker handler matches on this state name. Only records
                                    // whose StateName equals the first record's can be chosen.
                                    countyAndStateName.Text = postalCodes[0].StateName;
                                    // Until a county is picked, postalCodeModel holds the first
                                    // record. NextEvent's placeholder clause is what blocks that
                                    // state.
                                    _viewModel.postalCodeModel = postalCodes[0];
                                    if (!string.IsNullOrEmpty(_viewModel.SelectedAgencyStateCode) && _viewModel.SelectedAgencyStateCode != _viewModel.postalCodeModel.StateCode)
                                    {
                                        _viewModel.ZipCodeStateErrorVisible = true;
                                        _viewModel.ZipCodeStateErroText = "This is not a " + _viewModel.SelectedAgencyStateCode + " Zip Code.";
                                    }
                                    else
                                    {
                                        _viewModel.ZipCodeStateErrorVisible = false;
                                    }
                                    // Next is re-enabled here even though the placeholder is still
                                    // selected; the check happens when Next runs.
                                    _viewModel.IsButtonEnabled = true;
                                }
                                else
                                {
                                    _viewModel.ZipCodeInvalidErrorVisible = true;
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
            };
            // Groups the zip entry, the picker beside the county/state label, and the three zip
            // error labels.
            var _effectivetDateStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                { txtZipCode,
                    new StackLayout()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Orientation = StackOrientation.Horizontal,
                        Children = { countyPicker,countyAndStateName }
                    },
                    lblZipCodeError,
                    lblZipCodeInalidError,
                     lblZipError
                }
            };
            var agencyLabel = new BrokerLabel("Agency")
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                FontSize = 24
            };
            agencyWrapLayout = new WrapLayout();
            var agencyError = new Label
            {
                Text = "Please select an Agency.",
                TextColor = Color.Red,
                FontSize = 12
            };
            // Shown through AgencyErrorVisible on the view model.
            agencyError.SetBinding(IsVisibleProperty, "AgencyErrorVisible");
            var agencyStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                { agencyLabel,
                    agencyWrapLayout,
                    agencyError
                }
            };
            var effectiveDateLbl = new BrokerLabel("Effective Date")
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Black,
                FontSize = 24
            };
            var effectiveDateError = new Label
            {
                Text = "Please select one Effective Date.",
                TextColor = Color.Red,
                FontSize = 12
            };
            // The date handler hides this label once a date is picked.
            effectiveDateError.SetBinding(IsVisibleProperty, "EffectiveErrorVisible");
            effectiveDateWrapLayout = new WrapLayout();
            var effectiveDateLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    effectiveDateLbl
                }
            };

            var button = new BrokerButton("Next", "NextCommand")
            {
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White,
                FontSize = 18
            };
            // IsButtonEnabled is driven by the zip handlers and NextEvent.
            button.SetBinding(IsEnabledProperty, "IsButtonEnabled");
            var commandLayout = new BottomButton(button);
            var formGridLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Children =
                {
                lblsicCodeError,
               _effectivetDateStackLayout,
                agencyStackLayout,
                effectiveDateLbl,
                effectiveDateWrapLayout,
                 effectiveDateError
                }
            };
            // Hides the SIC error, zip, agency and date sections as one block. The group name, the
            // SIC entry and the suggestion list stay outside it.
            formGridLayout.SetBinding(IsVisibleProperty, "IsSublayoutVisible");
            var formStackLayout = new StackLayout
            {
                Padding = new Thickness(30, 20, 30, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

                Spacing = 15,
                Children =
                {
                    new QuoteNav(20,14,14, true, false, false),
                    grpNameStackLayout,
                    txtSICCode,
                    sicCodeSuggestList,
                    formGridLayout
                }
            };
            var gridLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {

                   formStackLayout

                }
            };
            // Wraps the form and the bottom Next button with a loading indicator.
            this.Content = ComponentHelper.AddLoadingIndicator(new CommonLayout(gridLayout, commandLayout));
        }
        /// <summary>
        /// Fetches SIC codes for the typed text. It stores the full list in SicCodeModel and
        /// replaces the suggestions with up to ten "Code(Description)" strings. With no results,
        /// the old suggestions stay and only WaitforsiccodeCalltocomplete and busy are cleared.
        /// </summary>
        private async Task populatSicCodeEvent(string text)
        {

            try
            {
                var sicCodesList = await _viewModel.GetSICCodes(text);
                if (sicCodesList != null && sicCodesList.Count > 0)
                {
                    _viewModel.SicCodeSuggestions.Clear();

                    _viewModel.SicCodeModel = new List<SICCodeModel>();
                    _viewModel.SicCodeModel = sicCodesList;
                    // OrderBy on a bool puts false first, so codes that start with the typed text
                    // come first. The sort is stable, so results keep their fetched order within
                    // each group. For example, with "73", "7372(...)" lists before "5073(...)".
                    foreach (var item in sicCodesList.Select(x => x.Code + "(" + x.Description + ")").ToList().OrderBy(x => !x.StartsWith(text)).ToList().Take(10))
                    {
                        _viewModel.SicCodeSuggestions.Add(item);

                    }
                    _viewModel.WaitforsiccodeCalltocomplete = false;

                }
                else
                {
                    _viewModel.WaitforsiccodeCalltocomplete = false;
                }
                _viewModel.IsBusy = false;
            }
            catch
            {
                _viewModel.IsBusy = false;
            }


        }
        /// <summary>
        /// Runs on every appearance, including the return from CensusView. Buttons are built only
        /// while their layouts are empty, so buttons and their colors survive a return.
        /// Subscriptions are added here and removed in OnDisappearing, so there is one handler per
        /// message while the page is shown.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                _viewModel.IsBusy = true;
                var agencyModels = await _viewModel.GetAgencyDetails();
                if (agencyWrapLayout.Children.Count == 0)
                {
                    foreach (var ag in agencyModels)
                    {
                        var bgColor = ConfigurationManager.ButtonLighGrey;

                        // Preselects, by color, the agency whose Id matches the view model's
                        // current AgencyModel.
                        if (ag.Id == _viewModel.AgencyModel.Id)
                        {
                            bgColor = ConfigurationManager.LableSkyblue;
                        }
                        var btn = new BrokerButton(ag.Name, "selectAgencyCommand", "DefaultAgencyBackgroundColor")
                        {
                            BackgroundColor = bgColor,
                            TextColor = ConfigurationManager.LableDark,
                            Padding = new Thickness(5),
                            FontSize = 18
                        };

                        // Greys every agency button and then highlights the clicked one. It
                        // assumes every child is a StackLayout holding only buttons, which is the
                        // shape added below.
                        btn.Clicked += (object sender, EventArgs eventArgs) =>
                        {
                            Button selectedButton = (Button)sender;
                            foreach (StackLayout itemStack in agencyWrapLayout.Children)
                            {
                                foreach (Button item in itemStack.Children)
                                {
                                    item.BackgroundColor = ConfigurationManager.ButtonLighGrey;
                                }
                            }
                            selectedButton.BackgroundColor = ConfigurationManager.LableSkyblue;
                        };
                        // The command parameter is a one-entry map from the button to its agency,
                        // so the selectAgencyCommand handler receives both.
                        var test = new Dictionary<Button, AgencyModel>();
                        test.Add(btn, ag);
                        btn.CommandParameter = test;
                        agencyWrapLayout.Children.Add(new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { btn } });
                    }

                }
                var dates = await _viewModel.GetQuoteAbleDates();
                // Busy is cleared only after both the agencies and the dates have loaded.
                _viewModel.IsBusy = false;
                if (effectiveDateWrapLayout.Children.Count == 0)
                {
                    foreach (var ag in dates)
                    {
                        var btn = new BrokerButton(ag)
                        {
                            BackgroundColor = ConfigurationManager.ButtonLighGrey,
                            TextColor = ConfigurationManager.LableDark,
                            CornerRadius = 22,
                            Padding = new Thickness(2),
                            FontSize = 18
                        };
                        btn.Clicked += (sender, arg) =>
                        {
                            Button button = (Button)sender;
                            // The button's text becomes EffectiveDate as it is.
                            _viewModel.EffectiveDate = button.Text;
                            // The three loops mirror the nesting built at the Children.Add call
                            // below. A different nesting would throw on the cast.
                            foreach (StackLayout itemStack in effectiveDateWrapLayout.Children)
                            {
                                foreach (StackLayout itemStackChild in itemStack.Children)
                                {
                                    foreach (Button item in itemStackChild.Children)
                                    {
                                        item.BackgroundColor = ConfigurationManager.ButtonLighGrey;
                                    }
                                }
                            }
                            _viewModel.EffectiveErrorVisible = false;
                            button.BackgroundColor = ConfigurationManager.LableSkyblue;


                        };
                        effectiveDateWrapLayout.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { btn } } } });

                    }
                }


                // Routes view-model messages to page methods. The message body is used only for
                // the SIC text.
                MessagingCenter.Subscribe<CommandMessage>(this, "BackEvent", async (commandMessage) => { await BackEvent(); });
                MessagingCenter.Subscribe<CommandMessage>(this, "NextEvent", async (commandMessage) => { await NextEvent(); });
                MessagingCenter.Subscribe<CommandMessage>(this, "QuoteAbleDateEvent", async (commandMessage) => { await QuoteAbleDate(commandMessage); });
                MessagingCenter.Subscribe<CommandMessage>(this, "QuoteAgencyEvent", async (commandMessage) => { await QuoteAgencyEvent(commandMessage); });
                MessagingCenter.Subscribe<CommandMessage>(this, "populatSicCodeEvent", async (commandMessage) => { await populatSicCodeEvent(commandMessage.Message); });

                // Logs a QuickQuote event once the page has finished loading.
                await LoggerService.EventLog(BrokerLogEvent.QuickQuote, 0);
            }
            catch
            {
                _viewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// While another page is on top, this page ignores these messages.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "BackEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "NextEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "QuoteAbleDateEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "QuoteAgencyEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "populatSicCodeEvent");
        }
        /// <summary>
        /// Answers QuoteAbleDateEvent by setting DefaultDateBackgroundColor on the view model to
        /// green.
        /// </summary>
        private async Task QuoteAbleDate(CommandMessage message)
        {
            _viewModel.DefaultDateBackgroundColor = Color.Green;
        }
        /// <summary>
        /// Answers QuoteAgencyEvent by setting DefaultAgencyBackgroundColor to orange. Agency
        /// buttons are created with that property name.
        /// </summary>
        private async Task QuoteAgencyEvent(CommandMessage message)
        {
            _viewModel.DefaultAgencyBackgroundColor = Color.Orange;
        }
        /// <summary>
        /// Returning true marks the hardware back press as handled, so it does not pop this page.
        /// The toolbar close and BackEvent pop it in code.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Greys every button in a wrap layout with the three-level nesting used for effective
        /// dates.
        /// </summary>
        private void ChangeButtonBackgroundColor(WrapLayout wrapLayout)
        {
            foreach (StackLayout itemStack in wrapLayout.Children)
            {
                foreach (StackLayout itemStackChild in itemStack.Children)
                {
                    foreach (Button item in itemStackChild.Children)
                    {
                        item.BackgroundColor = Color.LightGray;
                    }
                }
            }
        }

        /// <summary>
        /// Matches the zip case-insensitively against the view model's regex with a 250 ms limit. A
        /// timeout throws RegexMatchTimeoutException into the caller's catch. zipCodeText is stored
        /// whether or not the zip matches.
        /// </summary>
        private void validateZipCode(string txtCode)
        {

            var isValidZip = Regex.IsMatch(txtCode, _viewModel.usZipRegEx,
                                  RegexOptions.IgnoreCase,
                                  TimeSpan.FromMilliseconds(250));
            _viewModel.ZipCodeInvalidErrorVisible = !isValidZip;
            _viewModel.zipCodeText = txtCode;

        }

    }
}
