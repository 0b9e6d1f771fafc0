/*
 * Builds, in code, a page where the user picks an existing census group and adds the current
 * providers to it through the view model. The constructor adds a toolbar close icon, builds the
 * layout and then sets the view model as binding context, so every string-path binding made during
 * layout resolves against it. The Next handler finds the group whose name matches the view model's
 * SelectedGroup text, awaits AddProviderToGroup, and on success pops this page and the two beneath
 * it. The page subscribes to a "MoveBackEvent" message only between appearing and disappearing,
 * and that message closes a modal from the application's main page.
 */
using Plugin.GoogleAnalytics;
using System;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using GARVADEX.BrokerApp.Views.Menu;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public partial class AddProviderView : ContentPage
    {
        /// <summary>
        /// Shared by the constructor, the layout code and the click handlers; it is assigned before
        /// InitializeComponents runs because the list view reads CityZipcodeList from it during
        /// layout.
        /// </summary>
        private AddProviderToGroupViewModel _viewModel { get; set; }
        /// <summary>
        /// Holds the group that was matched on the last Next tap, or null when no group name
        /// matched.
        /// </summary>
        CensusGroupModel selectedItem;
        /// <summary>
        /// Created in InitializeComponents and hidden at first; only the success path of the Next
        /// handler sets it visible.
        /// </summary>
        private StackLayout successLayout;
        /// <summary>
        /// Wires the close icon with parameter "3", so tapping it removes three pages from the
        /// stack; see CloseItem_Clicked.
        /// </summary>
        public AddProviderView(AddProviderToGroupViewModel viewModel)
        {
            // Google Analytics Page View
            GoogleAnalytics.Current.Tracker.SendView("AddProviderView");

            _viewModel = viewModel;
            var toolbarAddProviderIcon = new Components.ToolbarIcon();
            toolbarAddProviderIcon.CommandParameter = "3";
            toolbarAddProviderIcon.Clicked += this.CloseItem_Clicked;
            this.ToolbarItems.Add(toolbarAddProviderIcon);
            InitializeComponents();
            this.Title = "Add Provider";
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = _viewModel;

        }

        public void CloseItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The parameter is converted to a page count; a value that is not numeric throws
                // here and goes to the catch, so nothing is removed.
                var indexNav = Convert.ToInt32(((ToolbarItem)sender).CommandParameter);
                // Removes indexNav − 1 pages beneath this one and then pops this page. For "3": i
                // = 1 and i = 2 remove two pages, then PopAsync removes the third. A value of 1 or
                // less skips the loop and only pops.
                for (int i = 1; i < indexNav; i++)
                {
                    // Count − 2 is the page directly under the top page; after each removal the
                    // next page down takes that index.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                }
                Navigation.PopAsync();
                
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }


        void InitializeComponents()
        {
            // Colors and the back image come from ConfigurationManager, so the look of this page
            // follows that shared configuration.
            this.BackgroundColor = ConfigurationManager.BackgroundColor;
            var backBtnBackImg = new Image()
            {
                Source = ConfigurationManager.BackButton,
                HorizontalOptions = LayoutOptions.StartAndExpand

            };
            StackLayout headerStn = new StackLayout
            {
                Padding = new Thickness(0, 40, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = {new StackLayout { HorizontalOptions = LayoutOptions.Start,Children = {backBtnBackImg }},
                    new StackLayout { HorizontalOptions = LayoutOptions.Start,Padding = new Thickness(85, 10, 0, 0),Children ={new BrokerLabel("Add Provider",24){
                                                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                                                    TextColor = ConfigurationManager.LableDark}}}
                }
            };
           
            var backLblTapGesture = new TapGestureRecognizer();
            // The command is resolved by name against the binding context, which the constructor
            // sets after this layout is built; the binding picks it up at that point.
            backLblTapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "backCommand");
            backBtnBackImg.GestureRecognizers.Add(backLblTapGesture);

           

            var headerLbl = new BrokerLabel("Select from an existing group to add selected providers to the group.")
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                TextColor = ConfigurationManager.LableDark
            };
            // Visibility of the hint text is driven by the view model's DisplayLable property.
            headerLbl.SetBinding(VisualElement.IsVisibleProperty, "DisplayLable");

            var stateEntry = new MaterialEntry("Search Group")
            {
            };
            // Typed search text flows to SearchGroupTextBox on the view model.
            stateEntry.SetBinding(Entry.TextProperty, "SearchGroupTextBox");
            stateEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
            var groupListView = new ListView
            {

                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemsSource = _viewModel.CityZipcodeList,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = new DataTemplate(() =>
                {
                    Label zipCode = null;

                    ViewCell viewContent = null;

                    zipCode = new Label
                    {

                        FontFamily = Device.RuntimePlatform == "iOS" ? "RobotoCondensed-Light" : Device.RuntimePlatform == "Android" ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null,
                    };
                    zipCode.FontSize = 20;
                    zipCode.TextColor = Color.Black;
                    // Each row shows the item's Name property in a 50-unit-high cell.
                    zipCode.SetBinding(Label.TextProperty, "Name");

                    var btn = new StackLayout()
                    {
                        BackgroundColor = Color.Transparent,
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(10, 0, 10, 0),
                        Children = {
                            zipCode
                        }
                    };

                    viewContent = new ViewCell()
                    {
                        Height = 50,
                        View = btn
                    };
                    return viewContent;

                })
            };

            // Visibility and the selected row are both bound to the view model, which decides when
            // the suggestion list is shown.
            groupListView.SetBinding(VisualElement.IsVisibleProperty, "GroupListVisible");
            groupListView.SetBinding(ListView.SelectedItemProperty, "SelectedGroupItem");

            BrokerButton NextButton = new BrokerButton("Next")
            {
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White
            };

            // Any exception here, including from the network call, clears the loading indicator,
            // turns the button back on and says that something went wrong.
            NextButton.Clicked += async (object sender, EventArgs args) =>
            {
                try
                {
                    // If GroupList is null the tap does nothing at all: no alert, no busy state.
                    if (_viewModel.GroupList != null)
                    {
                        _viewModel.IsBusy = true;
                        // Matches by case-insensitive name against the text held in SelectedGroup,
                        // not by the list's SelectedItem, so typed text that equals a group name
                        // also counts; with no group chosen nothing matches.
                        selectedItem = _viewModel.GroupList.Where(x => string.Equals(x.Name, _viewModel.SelectedGroup, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                        if(selectedItem != null)
                        {
                            // Disabled before the await so a second tap cannot start another add
                            // while the first is running.
                            NextButton.IsEnabled = false;
                            // A null ProviderListUUID is sent as an empty string rather than null.
                            string providerListUUID = selectedItem.ProviderListUUID == null ? "" : selectedItem.ProviderListUUID.ToString();
                            var result = await _viewModel.AddProviderToGroup(selectedItem.Id, providerListUUID);
                            if (result)
                            {
                                _viewModel.IsBusy = false;
                                await DisplayAlert("", "Providers added into " + _viewModel.SelectedGroup + " successfully!", "Ok");
                                // Same removal as the close icon with count 3: two pages under
                                // this one are removed, then this page is popped.
                                for (int i = 1; i < 3; i++)
                                {
                                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                                }
                                await Navigation.PopAsync();
                                // Set only after the navigation above has completed.
                                successLayout.IsVisible = true;
                            }
                            else
                            {
                                _viewModel.IsBusy = false;
                                NextButton.IsEnabled = true;
                                await DisplayAlert("", "Something went wrong!", "Ok");
                            }
                        }
                        else
                        {
                            // Reached when the typed or selected text matches no group name; the
                            // user is asked to choose from the suggestions.
                            _viewModel.IsBusy = false;
                            NextButton.IsEnabled = true;
                            await DisplayAlert("", "Please select one group from suggested items!", "Ok");
                        }
                    }
                }
                catch
                {
                    // Covers failures from the network call and the navigation calls alike,
                    // restoring the busy flag and the button.
                    _viewModel.IsBusy = false;
                    NextButton.IsEnabled = true;
                    await DisplayAlert("", "Something went wrong!", "Ok");
                }

            };


            var backNavButton = new Button
            {
                Text = "Back to dashboard",
                BackgroundColor = Color.White,
                CornerRadius = 22,
                TextColor = Color.Black
            };
            backNavButton.Clicked += (object sender, EventArgs args) =>
            {
                // Each tap pushes a new menu page with a new view model as a modal over the
                // current stack.
                Navigation.PushModalAsync(new BrokerMenu(new BrokerMenuViewmodel()));
            };

            successLayout = new StackLayout
            {
                IsVisible= false,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    new Label
                    {
                        Text = "Providers added successfully into group.",
                        TextColor = Color.Green,
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 16,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    },
                    backNavButton
                }
            };

            // Keeps Next in a padded frame at the bottom, outside the scrolling area, so it stays
            // in reach when the list grows.
            Frame svbContinueBtnFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(15, 10,15, 10),
                CornerRadius = 0,
                BackgroundColor = Color.Transparent,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                NextButton
                            }
                        },
                    }
                }
            };


            StackLayout svbMainStk = new StackLayout
            {
                Padding = new Thickness(30, 20, 30, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 15,
                Children =
                {
                    stateEntry,
                    groupListView,
                    headerLbl,
                    successLayout
                }
            };

            // The top section scrolls and holds the search box, list, hint and success message;
            // the bottom section, with EndAndExpand, holds the button.
            var stkMainSbv = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 10, 0, 0),
                Children =
                {

                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Children =
                        {
                            new ScrollView
                            {
                               Orientation = ScrollOrientation.Vertical,
                               HorizontalOptions = LayoutOptions.FillAndExpand,
                               VerticalOptions = LayoutOptions.FillAndExpand,
                               Content = svbMainStk
                            }
                        }
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children =
                        {
                            svbContinueBtnFrame
                        }
                    }
                }
            };

            // The finished layout is wrapped by the shared loading-indicator helper before
            // becoming the page content.
            Content = ComponentHelper.AddLoadingIndicator(stkMainSbv, false);

        }

        /// <summary>
        /// Clears the busy flag first, then pops a modal from the application's main page rather
        /// than from this page's own navigation; any exception is ignored.
        /// </summary>
        private async Task BackEvent()
        {
            try
            {
                _viewModel.IsBusy = false;
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception)
            {

            }
        }

        protected  async override void OnAppearing()
        {
            // Subscribed here and removed in OnDisappearing, so the message only closes a modal
            // while this page is on screen.
            MessagingCenter.Subscribe<CommandMessage>(this, "MoveBackEvent", async (commandMessage) =>
            {
                await BackEvent();
            });

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<CommandMessage>(this, "MoveBackEvent");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the page is left only through
            // the toolbar icon, the header back image, the Next success path or the message.
            return true;
        }
    }
}
