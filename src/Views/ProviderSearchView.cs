/*
 * Builds a provider search page in code on top of a view model: a conditions panel with Cancel and
 * Accept, a city-or-zip entry with a location icon, a Doctor/Facility choice, a name entry, two
 * suggestion lists and a Search button. Most visibility, text and selection goes through bindings
 * to view model properties, so the page's own methods mostly set those properties. Search matches
 * the typed name against the view model's provider list, asks the view model for grouped results
 * and pushes a results page. While the page is on screen it listens for three MessagingCenter
 * messages (back, location, filter reset) and stops listening when it disappears.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Forms;
using Xamarin.Essentials;
using Message = GARVADEX.BrokerApp.Models.CommandMessage;
using CommandMessage = GARVADEX.BrokerApp.Models.CommandMessage;
using RadioButton = Plugin.InputKit.Shared.Controls.RadioButton;
using RadioButtonGroupView = Plugin.InputKit.Shared.Controls.RadioButtonGroupView;
namespace GARVADEX.BrokerApp.Views
{
    /// <summary>
    /// Page whose state lives in the injected view model; the view model must be assigned before
    /// InitializeComponents runs, because both list views read their ItemsSource from it directly
    /// at build time.
    /// </summary>
    public class ProviderSearchView : ContentPage
    {
        /// <summary>
        /// Shared view model, also set as BindingContext so every SetBinding path below resolves
        /// against it.
        /// </summary>
        private ProviderSearchViewModel _viewModel;
        /// <summary>
        /// Kept as a field because the Search handler disables it during a request, and both that
        /// handler's finally block and OnAppearing turn it back on.
        /// </summary>
        BrokerButton SearchButton;
        public ProviderSearchView(ProviderSearchViewModel viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("ProviderSearchView");
            _viewModel = viewModel;
            Title = "Provider Search";
            BindingContext = _viewModel;
            // The page starts busy; within this class the flag is cleared by the dashboard branch
            // below or later by the back, location or search paths.
            _viewModel.IsBusy = true;
            // CloseItem_Clicked reads the parameter as the number of pages to close; with "1" it
            // closes only this page.
            ToolbarIcon CloseItem = new ToolbarIcon
            {
                CommandParameter = "1",
            };
            CloseItem.Clicked += CloseItem_Clicked;
            ToolbarItems.Add(CloseItem);
            InitializeComponents();
            // Arriving from the dashboard shows the conditions panel and hides the provider entry;
            // the flag is reset so a later page built on the same view model does not repeat this.
            if (_viewModel.RedirectFromDashboard)
            {
                _viewModel.DoctorAndFacilityVisible = false;
                _viewModel.RedirectFromDashboard = false;
                _viewModel.ShowDisclaimer = true;
                _viewModel.IsBusy = false;
            }
        }
        /// <summary>
        /// Runs on the "BackEvent" message: clears the busy state first so it does not stay set
        /// after this page is popped.
        /// </summary>
        private async Task BackEvent()
        {
            try
            {
                _viewModel.IsBusy = false;
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on the "LocationEvent" message: gets the device position, reverse-geocodes it and
        /// takes the first placemark's postal code. If either the location or the placemark is
        /// null, the zip fields are left as they were.
        /// </summary>
        private async Task LocationEvent()
        {
            try
            {
                var location = await Xamarin.Essentials.Geolocation.GetLocationAsync();
                if (location != null)
                {
                    var placemarks = await Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
                    var placemark = placemarks?.FirstOrDefault();
                    if (placemark != null)
                    {
                        // The entry is disabled while the zip is written and enabled again right
                        // after; busy is set and cleared around these writes, which include no
                        // awaited work.
                        _viewModel.IsBusy = true;
                        _viewModel.IsZipcodeEnabled = false;
                        var zip = placemark.PostalCode;
                        // The same postal code goes into SelectedZipcity, which the entry shows,
                        // and into Zipcode, which the Search handler passes to
                        // GetGroupByProviders.
                        _viewModel.SelectedZipcity = zip;
                        _viewModel.Zipcode = zip;
                        _viewModel.LocationImageSource = "maplocalizationgreen.png";
                        _viewModel.IsBusy = false;
                        _viewModel.IsZipcodeEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Closes count pages: the loop removes count - 1 pages directly beneath this one, then
        /// this page is popped. Example: count 3 with stack [A, B, C, D] and D as this page removes
        /// C, then B, leaving [A, D]; the pop leaves [A].
        /// </summary>
        public void CloseItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a ToolbarItem gives null here, and a non-numeric parameter
                // fails in Convert; exceptions thrown in the try block are reported to App Center
                // Crashes.
                int count = Convert.ToInt32((sender as ToolbarItem).CommandParameter);
                for (int i = 1; i < count; i++)
                {
                    // Index Count - 2 is always the page just under the top, so each pass removes
                    // the next page below this one.
                    this.Navigation.RemovePage(this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 2]);
                }
                // The pop is not awaited, so an exception it raises after returning falls outside
                // this try block.
                this.Navigation.PopAsync();
            }
            catch (Exception ex)
            {

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Builds the whole visual tree once, from the constructor, and sets it as the page content
        /// at the end.
        /// </summary>
        void InitializeComponents()
        {
            BackgroundColor = ConfigurationManager.BackgroundColor;
            var departmentLabel = new Label
            {
                Text = "Location",
                TextColor = Color.Gray
            };
            var noRecordFound = new Label()
            {
                Text = "No Record Found",
                TextColor = Color.Red,
                HeightRequest= 30,
                WidthRequest=30
            };
            MaterialEntry searchZipcode = new MaterialEntry("Enter City Name Or Zip Code");
            // SelectedZipcity is also written by LocationEvent and cleared by the
            // "RefreshSearchFilter" message, and the entry shows those changes.
            searchZipcode.SetBinding(Entry.TextProperty, "SelectedZipcity");
            searchZipcode.HorizontalOptions = LayoutOptions.FillAndExpand;
            BrokerButton CancelButton = new BrokerButton("Cancel", "backCommand")
            {
                TextColor = Color.FromHex("#303030"),
                BorderColor = Color.FromHex("#303030"),
                BackgroundColor = Color.Transparent,
                BorderWidth = 2,
            };

            BrokerButton AcceptButton = new BrokerButton("Accept", "AcceptbuttonCommand")
            {
                TextColor = ConfigurationManager.BackgroundColorLight,
                BackgroundColor = ConfigurationManager.PrimaryColor
            };
            BrokerLabel Disclaimer_label = new BrokerLabel(ConfigurationManager.Disclaimer)
            {
                TextColor = ConfigurationManager.LableDark
            };

            StackLayout _DisclaimerView = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20, 0, 0),
                Spacing = 10.0,
                Children =
                {
                    new BrokerLabel("Conditions")
                    {
                         FontSize= 32,
                         HorizontalOptions = LayoutOptions.CenterAndExpand,
                         TextColor = ConfigurationManager.LableDark
                    },
                    new ScrollView()
                    {
                        Content = Disclaimer_label
                    },
                    new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions=LayoutOptions.EndAndExpand,
                        Padding = new Thickness(0, 40, 0, 0),
                        Spacing = 10.0,
                        Children =
                        {
                          new StackLayout()
                          {
                              HorizontalOptions = LayoutOptions.FillAndExpand,
                              Children =
                              {
                                   CancelButton,
                              }
                          },
                          new StackLayout()
                          {
                              HorizontalOptions = LayoutOptions.FillAndExpand,
                              Spacing = 10.0,
                              Children =
                              {
                                  AcceptButton,
                              }
                          },
                        }
                    }
                }
            };
            // The conditions panel shows only while ShowDisclaimer is true, which the constructor
            // sets on a dashboard redirect.
            new ScrollView { Content = _DisclaimerView }; _DisclaimerView.SetBinding(VisualElement.IsVisibleProperty, "ShowDisclaimer");
            // ItemsSource is set once from the view model's collection rather than bound, so the
            // list follows changes to that collection instance but not a replacement of it.
            var cityZipcodeList = new ListView
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemsSource = _viewModel.CityZipcodeList,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(() =>
                {
                    // iOS takes the font by name and Android by asset file#family; other platforms
                    // get null and use the default font.
                    var label = new Label()
                    {
                        FontFamily = Device.RuntimePlatform == "iOS" ? "RobotoCondensed-Light" :
                                         Device.RuntimePlatform == "Android" ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null,
                        FontSize = 20,
                        TextColor = Color.Black
                    };
                    label.SetBinding(Label.TextProperty, "DisplayCityZipcode");
                    var cell = new ViewCell()
                    {
                        Height = 50,
                        View = new StackLayout()
                        {
                            BackgroundColor = Color.Transparent,
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(10, 0, 10, 0),
                            Children =
                                {
                                    label
                                }
                        }
                    };
                    return cell;
                })
            }; cityZipcodeList.SetBinding(VisualElement.IsVisibleProperty, "CityZipcodeListVisible"); cityZipcodeList.SetBinding(ListView.SelectedItemProperty, "SelectedItem");
            // Tapping the icon runs the view model's LocationCommand; the page's own LocationEvent
            // runs only when a message of that name arrives.
            var LocationImage = new Image
            {
                HorizontalOptions = LayoutOptions.End
            }; LocationImage.SetBinding(Image.SourceProperty, "LocationImageSource"); LocationImage.SetBinding(IsVisibleProperty, "LocationImageVisible"); var tgrLocation = new TapGestureRecognizer(); tgrLocation.SetBinding(TapGestureRecognizer.CommandProperty, "LocationCommand"); LocationImage.GestureRecognizers.Add(tgrLocation); LocationImage.HorizontalOptions = LayoutOptions.End; LocationImage.VerticalOptions = LayoutOptions.Start;
            var providerLabel = new Label
            {
                Text = "Provider",
                TextColor = Color.Gray
            }; providerLabel.SetBinding(VisualElement.IsVisibleProperty, "DoctorAndFacilityVisible");



            var noproviderIdFound = new Label()
            {
                Text = "No provider found",
                TextColor = Color.Red
            };
            // Index 0 is Doctor and 1 is Facility; SelectedProviderTypeIndex is bound, so the
            // reset message can move the group back to Doctor.
            var buttonGroup = new RadioButtonGroupView()
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 10, 0, 10),
                Children = { new RadioButton() { Text = "Doctor", IsChecked = true, CircleColor = ConfigurationManager.ActivePlaceHolder, TextColor = Color.Gray },     new RadioButton() { Text = "Facility", CircleColor = ConfigurationManager.ActivePlaceHolder, TextColor = Color.Gray } },
            }; buttonGroup.SetBinding(IsVisibleProperty, "ProviderTypeRadioVisible"); buttonGroup.SetBinding(RadioButtonGroupView.SelectedIndexProperty, "SelectedProviderTypeIndex"); buttonGroup.SelectedItemChanged += SelectedProviderType;


            MaterialEntry searchProvider = new MaterialEntry("Enter Doctor Name");
            // The placeholder is bound to FacilityPlaceholder, so the text given to the
            // constructor is replaced by whatever SelectedProviderType or the reset sets.
            searchProvider.SetBinding(Entry.TextProperty, "SelectedProvider"); searchProvider.SetBinding(Entry.PlaceholderProperty, "FacilityPlaceholder"); searchProvider.SetBinding(Entry.IsVisibleProperty, "DoctorAndFacilityVisible");

            // Same pattern as the city list, with items read from ProviderNames; ProviderNames is
            // also the list the Search handler matches against.
            var providerList = new ListView
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemsSource = _viewModel.ProviderNames,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label()
                    {
                        FontFamily = Device.RuntimePlatform == "iOS" ? "RobotoCondensed-Light" :
                                         Device.RuntimePlatform == "Android" ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null,
                        FontSize = 20,
                        TextColor = Color.Black
                    };
                    label.SetBinding(Label.TextProperty, "DisplayName");
                    var cell = new ViewCell()
                    {
                        Height = 50,
                        View = new StackLayout()
                        {
                            BackgroundColor = Color.Transparent,
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(10, 0, 10, 0),
                            Children =
                                {
                                    label,
                                }
                        }
                    };
                    return cell;
                })
            }; providerList.SetBinding(VisualElement.IsVisibleProperty, "DoctorAndFacilityListVisible"); providerList.SetBinding(ListView.SelectedItemProperty, "SelectedProviderItem");
            SearchButton = new BrokerButton
            {
                Text = "Search",
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White,
                FontSize = 18
            };

            // Hides both suggestion lists, then searches only if the typed name matches an item of
            // ProviderNames exactly, ignoring case.
            SearchButton.Clicked += async (object sender, EventArgs args) =>
            {
                try
                {
                    _viewModel.IsBusy = true;
                    _viewModel.DoctorAndFacilityListVisible = false;
                    _viewModel.CityZipcodeListVisible = false;
                    // SelectedProvider becomes "" rather than null once a provider type is picked;
                    // either way an empty entry gets the alert below.
                    if (_viewModel.ProviderNames != null && !string.IsNullOrEmpty(_viewModel.SelectedProvider))
                    {
                        _viewModel.IsSelected = true;
                        var providerTypedText = _viewModel.SelectedProvider;
                        // Each item's display name is FirstName + " " + LastName, or FacilityName
                        // when first and last are both empty or null. Example: "Ann" and "Lee"
                        // give "ann lee", which matches typed "ANN LEE" but not "Ann  Lee" with
                        // two spaces. The first match wins.
                        var selectedProvider = _viewModel.ProviderNames.Where(x => ((string.IsNullOrEmpty(x.FirstName + x.LastName) ? x.FacilityName : x.FirstName + " " + x.LastName).ToLower() == providerTypedText.ToLower())).FirstOrDefault();

                        // With no match the busy state is cleared and no alert is shown.
                        if (selectedProvider != null)
                        {
                            // The button stays disabled during the awaited request so repeat taps
                            // cannot start a second search.
                            SearchButton.IsEnabled = false;
                            _viewModel.IsBusy = true;
                            var resultList = await _viewModel.GetGroupByProviders(selectedProvider, _viewModel.Zipcode);
                            // A null result or one with no providers counts as nothing found and
                            // gets the alert.
                            if (resultList != null && resultList.Providers.Count > 0)
                            {
                                await Navigation.PushAsync(new ProviderSearchResultView(resultList));
                                // The busy state is held for four seconds after the results page
                                // opens; the finally block clears it again in any case.
                                await Task.Delay(4000);
                                _viewModel.IsBusy = false;
                            }
                            else
                            {
                                _viewModel.IsBusy = false;
                                await DisplayAlert("", "No Search Result Found!", "Ok");
                            }
                        }
                        else
                        {
                            _viewModel.IsBusy = false;
                        }

                    }
                    else
                    {
                        _viewModel.IsBusy = false;
                        await DisplayAlert("", "Please enter a Doctor or Facility Name", "Ok");
                    }
                }
                catch (Exception ex)
                {
                    _viewModel.IsBusy = false;
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
                finally
                {
                    // Runs on every path, including after the alert, the delay or an exception, so
                    // the page never stays busy or keeps the button disabled.
                    _viewModel.IsBusy = false;
                    SearchButton.IsEnabled = true;
                }
            };
            // The bottom button and the zip row both show only while ShowOptions is true.
            BottomButton bottomButton = new BottomButton(SearchButton); bottomButton.SetBinding(IsVisibleProperty, "ShowOptions");
            var providerRadio_Disease = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    buttonGroup,
                }
            };
            var zipcodeLocation = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                    {
                        searchZipcode,
                        LocationImage
                    }
            }; zipcodeLocation.SetBinding(IsVisibleProperty, "ShowOptions");
            // The children's order is the on-screen order from top to bottom: conditions panel,
            // zip row, city suggestions, provider type, provider entry, provider suggestions.
            var stackLayoutMain = new StackLayout
            {
                Padding = new Thickness(30, 0, 30, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 0,
                Children = {

                    _DisclaimerView,
                    new StackLayout
                    {
                         Orientation = StackOrientation.Horizontal,
                         Children={zipcodeLocation}
                    },
                    cityZipcodeList,
                     providerRadio_Disease,
                     searchProvider,
                    providerList
                }
            };

            // EndAndExpand on the inner stack pushes the Search button to the bottom of the page
            // below the main form.
            var contentLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    stackLayoutMain,
                 new StackLayout
                 {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions=LayoutOptions.EndAndExpand,
                    Children=
                    {
                       bottomButton
                    }
                 }
                }
            };
            Content = contentLayout.AddLoadingIndicator();
        }
        /// <summary>
        /// Reads the new index from the view model rather than from the sender, then sets the
        /// placeholder to match and shows the provider entry.
        /// </summary>
        void SelectedProviderType(object sender, EventArgs e)
        {
            if (_viewModel.SelectedProviderTypeIndex == 0)
            {
                _viewModel.FacilityPlaceholder = "Enter Doctor Name";
            }
            else
            {
                _viewModel.FacilityPlaceholder = "Enter Facility Name";
            }
            _viewModel.DoctorAndFacilityVisible = true;
            // A null SelectedProvider becomes an empty string; a value already typed is kept when
            // the type changes.
            _viewModel.SelectedProvider = _viewModel.SelectedProvider == null ? "" : _viewModel.SelectedProvider;
        }
        /// <summary>
        /// Re-enables Search in case a search left it off, and registers the three message
        /// handlers; OnDisappearing removes each one, so every appearance adds exactly one handler
        /// per message.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            SearchButton.IsEnabled = true;
            MessagingCenter.Subscribe<CommandMessage>(this, "BackEvent", async (CommandMessage commandMessage) =>
            {
                await BackEvent();
            });
            MessagingCenter.Subscribe<CommandMessage>(this, "LocationEvent", async (CommandMessage commandMessage) =>
            {
                await LocationEvent();
            });
            // Resets the form: clears both entries, goes back to Doctor with its placeholder and
            // hides the provider entry.
            MessagingCenter.Subscribe<CommandMessage>(this, "RefreshSearchFilter", (sender) =>
            {
                _viewModel.SelectedZipcity = string.Empty;
                _viewModel.SelectedProvider = string.Empty;
                _viewModel.SelectedProviderTypeIndex = 0;
                _viewModel.FacilityPlaceholder = "Enter Doctor Name";
                _viewModel.DoctorAndFacilityVisible = false;
            });
            // The event log call runs after the handlers are registered, so a slow or failing log
            // does not delay them.
            await Service.LoggerService.EventLog(Models.BrokerLogEvent.ProviderSearch);
        }
        /// <summary>
        /// Removes the same three subscriptions OnAppearing added, so messages sent while another
        /// page is on top do not reach this page.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "BackEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "LocationEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "RefreshSearchFilter");
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so the page is left only through the
        /// close toolbar item or the "BackEvent" message.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

    }
}
