/*
 * A Xamarin.Forms page that shows provider search results in a carousel bound to a view model, and
 * a Next button that offers follow-up navigation once locations have been selected. The
 * constructor logs an analytics view, creates the view model, adds a close toolbar icon and builds
 * the layout, and only then fills the view model's Providers. A "BackEvent" message subscription
 * is added in OnAppearing and removed in OnDisappearing. OnSizeAllocated keeps the carousel height
 * tied to the page height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Views.Components;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Models;
using Plugin.InputKit.Shared.Controls;
using System.Collections.ObjectModel;
using GARVADEX.BrokerApp.Views.Template;
using Microsoft.AppCenter.Crashes;
using Plugin.GoogleAnalytics;

namespace GARVADEX.BrokerApp.Views
{
    public class ProviderSearchResultView : ContentPage
    {
        /// <summary>
        /// Serves as the page's BindingContext and is also handed to the carousel, so both read the
        /// same state.
        /// </summary>
        private ProviderSearchResultViewModel _viewModel;
        private GroupByProviderUIResponseModel _searchResultList;

        /// <summary>
        /// The result model and its Providers must be non-null, because ToList on a null sequence
        /// throws here in the constructor.
        /// </summary>
        public ProviderSearchResultView(GroupByProviderUIResponseModel searchResultList)
        {
            GoogleAnalytics.Current.Tracker.SendView("ProviderSearchResultView");
            _searchResultList = searchResultList;
            _viewModel = new ProviderSearchResultViewModel();
            
            BindingContext = _viewModel;
            Title = "Provider Result";
            NavigationPage.SetBackButtonTitle(this, "");

            // CloseItem_Clicked reads this parameter as a page count. With "2", one page below
            // this one is removed before the pop, so the icon goes back two levels.
            var closeMenuItem = new ToolbarIcon
            {
                CommandParameter = "2"
            };
            closeMenuItem.Clicked += CloseItem_Clicked;

            ToolbarItems.Add(closeMenuItem);
            InitializeComponents();
            // The providers are copied into a new ObservableCollection, so later changes to the
            // source sequence do not reach the view.
            _viewModel.Providers = new ObservableCollection<Provider>(_searchResultList.Providers.ToList());

        }
        public void CloseItem_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                var toolbarItem = sender as ToolbarItem;
                // If the sender is not a ToolbarItem, the conversion throws, and the catch below
                // reports it instead of crashing.
                int number = Convert.ToInt32(toolbarItem.CommandParameter);
                for (int i = 1; i < number; i++)
                {
                    // Each pass removes the page directly beneath this one, which is always at
                    // index Count - 2.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                }
                Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Runs on a "BackEvent" message. It clears the busy flag and closes the modal on the
        /// application's main page, not this page's own navigation.
        /// </summary>
        async Task BackEvent()
        {
            try
            {
                _viewModel.IsBusy = false;
                await Application.Current.MainPage.Navigation.PopModalAsync();

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }



        }
        private void InitializeComponents()
        {
            BackgroundColor = ConfigurationManager.BackgroundColor;

            var nextButton = new Button
            {
                Text = "Next",
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White,
                FontSize = 18
            };
            // Once NextButtonText resolves, the binding replaces the literal "Next" text.
            nextButton.SetBinding(Button.TextProperty, "NextButtonText");
            nextButton.Clicked += async (sender, args) =>
            {
                try
                {

                    // A null list is replaced with an empty one, so the count below is 0 and the
                    // alert branch runs.
                    if (_viewModel.ProviderLocationList == null)
                    {
                        _viewModel.ProviderLocationList = new List<Location>();
                    }

                    var cnt = _viewModel.ProviderLocationList.Count;
                    if (cnt > 0)
                    {
                        string btn = "";
                        // For example, a count of 1 gives "1 Provider Added" and a count of 3
                        // gives "3 Providers Added".
                        if (cnt == 1)
                        {
                            btn = cnt + " Provider Added";


                        }
                        else
                        {
                            btn = cnt + " Providers Added";
                        }
                        // The result is compared with these exact strings. Cancel or dismissing
                        // the sheet matches none of them, so nothing happens.
                        string action = await DisplayActionSheet(btn, "Cancel", null, "Add Providers to group", "New Provider Search", "Go To Dashboard");

                        if (action == "Add Providers to group")
                        {
                            await Navigation.PushAsync(new AddProviderView(new AddProviderToGroupViewModel(_viewModel.ProviderLocationList)));
                        }
                        else if (action == "New Provider Search")
                        {
                            // The loop body runs once. Tracing a stack [A, B, this]: removing B
                            // gives [A, this], pushing gives [A, this, search], and removing this
                            // page gives [A, search].
                            for (int i = 1; i < 2; i++)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                            }
                            // This is this page, captured before the push so it can be removed
                            // once the new search page is on top.
                            var previousPage = Navigation.NavigationStack.LastOrDefault();
                            await Navigation.PushAsync(new ProviderSearchView(new ProviderSearchViewModel { RedirectFromDashboard = true }));
                            Navigation.RemovePage(previousPage);

                        }
                        else if (action == "Go To Dashboard")
                        {
                            // The loop runs once, removing the page beneath. The pop then lands on
                            // the page that was two levels below, for example [A, B, this] becomes
                            // [A].
                            for (int i = 1; i < 2; i++)
                            {
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                            }
                           await Navigation.PopAsync(); 
                        }


                    }
                    else
                    {
                        await DisplayAlert("", "Please select atleast one provider!", "Ok");
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }

            };
          

            #region Control panel

            var buttonPanel = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(15, 10, 15, 10),
                CornerRadius = 0,
                BackgroundColor = Color.Transparent,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                    Children =

	                                            {
	                                              new StackLayout  {
	                                                    // An empty start-aligned stack that sits beside the
	                                                    // expanding button.
	                                                    HorizontalOptions = LayoutOptions.Start,
	                                                 },
	                                                 new StackLayout
	                                                 {
	                                                    HorizontalOptions = LayoutOptions.FillAndExpand,
	                                                    Children = {nextButton}
	                                                 }

	                                            }
                }
            };

            // EndAndExpand pushes the button panel to the bottom of the form.
            var bottomView = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                Children = {

                        buttonPanel

                }

            };

            var providerResultCarousel = new ProviderResultCarousel(_viewModel);

            #endregion

            var formStack = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {

                    new StackLayout {
                             Children={

                                new ScrollView{ Padding= new Thickness(0, 0, 0, 0) , Content = providerResultCarousel}
                             }
                        },
                    bottomView }
            };

            this.Content = formStack.AddLoadingIndicator(false);

        }


        protected async override void OnAppearing()
        {
            // The subscription is keyed on this page and is removed in OnDisappearing, so only a
            // visible instance reacts to "BackEvent".
            MessagingCenter.Subscribe<CommandMessage>(this, "BackEvent", async (CommandMessage commandMessage) =>
            {
                await BackEvent();
            });
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<CommandMessage>(this, "BackEvent");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button. The page can then only be left
            // through the toolbar icon, the Next sheet or a BackEvent message.
            return true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // For example, a height of 700.4 converts to 700, so the carousel height becomes 620.
            // The 80 leaves room for the button panel.
            _viewModel.CarouselHeight = Convert.ToInt32(height) - 80;
        }
    }
}
