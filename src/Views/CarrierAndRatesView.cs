/*
 * Shows the quick-quote carrier and rates step: a carousel of estimated carrier rates bound to
 * CarrierAndRatesViewModel, a row of metal-tier toggle buttons and a Next button. On first
 * appearance OnAppearing loads carrier logos and rates through the view model, posts the carriers
 * against the quote when any exist, then builds the tier buttons once. Next and Back arrive as
 * MessagingCenter messages that are subscribed in OnAppearing and dropped in OnDisappearing. Next
 * opens an action sheet that shares a screenshot, opens the quote in an in-app browser, or trims
 * the navigation stack to start a new quote or return. The hardware back button is swallowed, so
 * the toolbar close icon removes pages by count instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Extensions;
using GARVADEX.BrokerApp.Interfaces;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using GARVADEX.BrokerApp.Views.Template;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public partial class CarrierAndRatesView : ContentPage
    {


        /// <summary>
        /// Shared with the carousel and every handler below, so IsBusy, IsLoaded and the rate lists
        /// set here drive both the bindings and the navigation logic.
        /// </summary>
        CarrierAndRatesViewModel _viewModel;
        /// <summary>
        /// Kept as a field so OnAppearing can disable it while rates load and enable it once they
        /// arrive.
        /// </summary>
        BrokerButton nextButton;
        /// <summary>
        /// Created empty in InitializeComponents and filled later by BindMetalTierTypes, because
        /// the tier list is only known after the view model has loaded.
        /// </summary>
        WrapLayout metalTierTypesWrapLayout;

        public CarrierAndRatesView(CarrierAndRatesViewModel viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("CarrierAndRatesView");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            Title = "Quick Quote";
            NavigationPage.SetBackButtonTitle(this, "");
            var closeIcon = new ToolbarIcon();
            // The string "3" is parsed by CloseItem_Clicked as the number of pages to leave,
            // counting this one.
            closeIcon.CommandParameter = "3";
            closeIcon.Clicked += CloseItem_Clicked;
            this.ToolbarItems.Add(closeIcon);
            InitializeComponents();
        }
        /// <summary>
        /// Removes popCount - 1 pages sitting directly under this page, then pops this page. With
        /// stack [A, B, C, D], D on top and popCount 3, the loop removes C and then B, and the pop
        /// leaves [A]. A sender that is not a ToolbarItem, or a stack too short for the index,
        /// throws and is only reported to AppCenter.
        /// </summary>
        public void CloseItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                int popCount = Convert.ToInt32((sender as ToolbarItem).CommandParameter);

                for (int i = 1; i < popCount; i++)
                {
                    // Count - 2 is always the page just below the top, so each pass removes the
                    // next lower page while this page stays on top for the final pop.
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
            BackgroundColor = ConfigurationManager.BackgroundColor;

            metalTierTypesWrapLayout = new WrapLayout();

            StackLayout topStackLayout = new StackLayout
            {
                Children =
                {
                    new QuoteNav(14, 14, 20, false, false, true),
                    new BrokerLabel("Showing estimated rates for all eligible health carriers for this group.")
                    {
                        TextColor = ConfigurationManager.LableDark
                    },
                    metalTierTypesWrapLayout,
                },
                Padding = new Thickness(30, 0, 30, 0),
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            nextButton = new BrokerButton("Next", "NextCommand")
            {
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White
            };

            // Enabled state follows the view model's NextbuttonEnable property, and OnAppearing
            // also sets it directly during the first load.
            nextButton.SetBinding(StackLayout.IsEnabledProperty, "NextbuttonEnable");

            var bottomButton = new BottomButton(nextButton);

            // Uses the same view model as the page, so the carousel reads the rates and
            // CarouselHeight that this page sets.
            var carousel = new CarrierAndRatesCarousel();

            carousel.BindingContext = _viewModel;

            var topContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0, 15, 0, 0),
                Children = { topStackLayout }
            };

            var bottomContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Children = { bottomButton }
            };


            var content = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    topContent,
                    new StackLayout
                    {
                        Padding= 10,
                        Children =
                        {
                            new ScrollView
                            {
                                Padding = new Thickness(0),
                                Content = carousel
                            }
                        }
                    },
                    bottomContent
                }
            };

            // The finished layout is wrapped by the AddLoadingIndicator extension, with false
            // passed as its argument.
            Content = content.AddLoadingIndicator(false);

        }

        /// <summary>
        /// Handles the "BackEvent" message by clearing the busy flag and popping the top modal page
        /// of the application's main page, not this page's own stack. Any exception, such as having
        /// no modal to pop, is discarded.
        /// </summary>
        async Task BackEvent()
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
        /// <summary>
        /// Runs on every appearance, but loading is guarded by IsLoaded so returning to this page
        /// neither reloads rates nor posts the carriers again.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // These subscriptions are made on every appearance and removed in OnDisappearing, so
            // Next and Back reach this page again when it reappears.
            MessagingCenter.Subscribe<CommandMessage>(this, "carrierAndRatesNextEvent", async (commandMessage) =>
            {
                await carrierAndRatesNextEvent();
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "BackEvent", async (commandMessage) =>
            {

                await BackEvent();
            });

            if (!_viewModel.IsLoaded)
            {
                // Set before the awaits, so a second appearance during a slow load skips the whole
                // block instead of starting another load.
                _viewModel.IsLoaded = true;

                await _viewModel.GetAllCarrierLogos();
                // Next stays disabled until the rate lookup has finished.
                nextButton.IsEnabled = false;

                await _viewModel.GetCarriersforMedicalSummary();

                // A null rate list leaves Next disabled and no tier buttons are built; an empty
                // list enables Next but skips posting carriers to the quote.
                if (_viewModel.CarrierAndRates != null)
                {
                    nextButton.IsEnabled = true;

                    if (_viewModel.CarrierAndRates.Count > 0)
                    {
                        await _viewModel.PostCarrierWithQuoteId();
                    }

                    BindMetalTierTypes();

                    _viewModel.IsBusy = false;

                }
            }
        }

        /// <summary>
        /// Adds one button for each entry in MetalTierTypes, but only while the wrap layout is
        /// still empty, so calling it again never duplicates buttons. Each button toggles a tier
        /// filter through FilterByMetalsTiers.
        /// </summary>
        void BindMetalTierTypes()
        {
            if (metalTierTypesWrapLayout.Children.Count == 0)
            {
                foreach (var items in _viewModel.MetalTierTypes)
                {
                    var metalTierType = new BrokerButton(items.Metal);
                    metalTierType.BackgroundColor = ConfigurationManager.ButtonLighGrey;
                    metalTierType.TextColor = ConfigurationManager.LableDark;
                    metalTierType.CornerRadius = 22;
                    metalTierType.Padding = 2;

                    metalTierType.Clicked += async (sender, eventArgs) =>
                    {
                        Button btn = (Button)sender;
                        // A tier already in FilterMetalTierTypes matches when its name contains
                        // the button text, ignoring case; the colour is picked from the state
                        // before FilterByMetalsTiers runs.
                        var filtermetal = _viewModel.FilterMetalTierTypes.Where(x => x.Metal.ToLower().Contains(btn.Text.ToLower())).FirstOrDefault();
                        if (filtermetal != null)
                        {
                            // Already filtered, so this click turns the button back to the
                            // unselected grey; otherwise it turns sky blue as selected.
                            btn.BackgroundColor = ConfigurationManager.ButtonLighGrey;
                        }
                        else
                        {
                            btn.BackgroundColor = ConfigurationManager.LableSkyblue;

                        }

                        // Builds the tier passed to the filter. Bronze through platinum map to
                        // Order 1 to 4 after trimming and lowercasing; any other text leaves Order
                        // at its default. For example "Gold" gets Order 3 and Metal "Gold".
                        MetalTierType selectedlist = new MetalTierType();

                        if (btn.Text.ToLower().Trim() == "bronze")
                        {
                            selectedlist.Order = 1;
                        }
                        else if (btn.Text.ToLower().Trim() == "silver")
                        {
                            selectedlist.Order = 2;
                        }
                        else if (btn.Text.ToLower().Trim() == "gold")
                        {
                            selectedlist.Order = 3;
                        }
                        else if (btn.Text.ToLower().Trim() == "platinum")
                        {
                            selectedlist.Order = 4;
                        }
                        selectedlist.Metal = btn.Text.FirstCharToUpper();

                        _viewModel.IsBusy = true;
                        _viewModel.FilterByMetalsTiers(selectedlist);
                        _viewModel.IsBusy = false;

                    };

                    metalTierTypesWrapLayout.Children.Add(new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                                {
                                    new StackLayout
                                    {
                                        Children = {metalTierType},

                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                    },

                                }
                    });
                }
            }

        }

        /// <summary>
        /// Drops both subscriptions so a hidden page no longer reacts to Next or Back messages
        /// meant for the page now on screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<CommandMessage>(this, "carrierAndRatesNextEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "BackEvent");

        }

        /// <summary>
        /// Returning true consumes the hardware back button, so the page is left only through the
        /// close icon, the Next action sheet or the BackEvent message.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }


        /// <summary>
        /// Handles the "carrierAndRatesNextEvent" message. With at least one rate it shows an
        /// action sheet and carries out the chosen action; Cancel or a dismissed sheet matches no
        /// branch. A null rate list throws, and like any other failure here it clears IsBusy and is
        /// reported to AppCenter.
        /// </summary>
        async Task carrierAndRatesNextEvent()
        {
            try
            {

                _viewModel.IsBusy = true;
                if (_viewModel.CarrierAndRates.Count > 0)
                {
                    string action = await DisplayActionSheet(null,
                         "Cancel", null,
                         "Share this Quote", "Open in SelbeLor Lite", "Create a new Quote", "Go To Dashboard");

                    if (action == "Go To Dashboard")
                    {
                        // Same trimming as the close icon with count 3: two pages under this one
                        // are removed, then this page is popped.
                        for (int i = 1; i < 3; i++)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                        }

                        await Navigation.PopAsync();
                    }

                    if (action == "Open in SelbeLor Lite")
                    {
                        _viewModel.IsBusy = true;
                        // A quote id of zero or less means no copy was made, and the page just
                        // stops being busy.
                        int quoteId = await _viewModel.CopyQuotefromApplication();

                        if (quoteId > 0)
                        {
                            var QuoteLiteBrowserModel = new BrowserViewModel
                            {
                                BrowserSource = new Uri(string.Format(ConfigurationManager.GoToQuoteLite, quoteId)).ToString(),
                                Title = "Quote Lite"
                            };
                            await Navigation.PushAsync(new InAppBrowserCode(QuoteLiteBrowserModel));
                            _viewModel.IsBusy = false;
                        }
                        else
                        {
                            _viewModel.IsBusy = false;
                        }
                    }


                    if (action == "Share this Quote")
                    {


                        bool isGranted = true;
                        // Permission is requested only when the current status is Denied; any
                        // other status counts as granted without asking.
                        if (await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage) == Plugin.Permissions.Abstractions.PermissionStatus.Denied)
                        {
                            isGranted = false;
                            var status = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                            if (status[Plugin.Permissions.Abstractions.Permission.Storage] == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            {
                                isGranted = true;
                            }
                        }
                        if (isGranted)
                        {
                            // The screenshot bytes become the shared image, with the quote name as
                            // title and an empty description.
                            var takeScreenShot = DependencyService.Get<IScreenShotService>().Capture();

                            MemoryStream ms = new MemoryStream(takeScreenShot);

                            // The factory returns the same MemoryStream each time it is called,
                            // rather than a fresh stream.
                            ImageSource imageFile = ImageSource.FromStream(() => ms);

                            string description = "";

                            DependencyService.Get<IShare>().Share(_viewModel.NewQuoteModel.QuoteName, description, imageFile);


                        }
                    }

                    if (action == "Create a new Quote")
                    {
                        // Removes the two pages under this one before the new quote page is
                        // pushed. With [A, B, C, D] and D on top, the stack becomes [A, D], then
                        // [A, D, N] after the push, then [A, N] once D is removed.
                        for (int i = 1; i < 3; i++)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                        }

                        // Captured before the push so that this page, not the new one, is removed
                        // afterwards.
                        var previousPage = Navigation.NavigationStack.LastOrDefault();

                        await Navigation.PushAsync(new NewQuoteView(new QuoteViewModel()));

                        Navigation.RemovePage(previousPage);
                    }
                }
                // Reached after every branch, including Cancel, so the loading indicator never
                // stays on after the sheet closes.
                _viewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                _viewModel.IsBusy = false;
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Leaves 225 units of the page height for the content around the carousel: height 800
            // gives 575. A result of zero or less, such as the -1 height a page can get before
            // layout, falls back to 500.
            _viewModel.CarouselHeight = Convert.ToInt32(height) - 225;

            if (_viewModel.CarouselHeight <= 0)
            {
                _viewModel.CarouselHeight = 500;
            }
        }


    }
}
