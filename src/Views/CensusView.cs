/*
 * Collects the quick-quote census with two sliders, one for the number of employees and one for
 * their average age. Each slider writes whole numbers into CensusViewModel, and bound labels show
 * those values. Next and Back arrive as MessagingCenter messages that are subscribed in
 * OnAppearing and removed in OnDisappearing. On Next, with both values above zero, the view model
 * adds the quote members, and a CarrierAndRatesView with a new view model built from those members
 * and the quote is pushed. The hardware back button is swallowed, and the close icon leaves the
 * census page and the page under it.
 */
using System;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public partial class CensusView : ContentPage
    {
        CensusViewModel _viewModel;

        Slider sliderNumberofEmp, sliderAvgAge;
        /// <summary>
        /// Snap size for the employee slider; at 1 each value is just truncated to a whole number.
        /// </summary>
        double StepValue;

        public CensusView(CensusViewModel viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("CensusView");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            Title = "Quick Quote";
            NavigationPage.SetBackButtonTitle(this, "");
            var closeIcon = new ToolbarIcon();
            // Parsed as popCount by CloseItem_Clicked: one page under this one is removed, then
            // this page is popped.
            closeIcon.CommandParameter = "2";
            closeIcon.Clicked += CloseItem_Clicked;
            this.ToolbarItems.Add(closeIcon);
            InitializeComponents();
        }
        /// <summary>
        /// With stack [A, B, C], C on top and popCount 2, the loop removes B and the pop leaves
        /// [A]. A null sender or a stack too short for the index throws and is only reported to
        /// AppCenter.
        /// </summary>
        public void CloseItem_Clicked(object sender, EventArgs e)
        {
            try
            {
                int popCount = Convert.ToInt32((sender as ToolbarItem).CommandParameter);

                for (int i = 1; i < popCount; i++)
                {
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
            StepValue = 1;


            sliderNumberofEmp = new Slider
            {
                Maximum = 100,
                Minimum = 1,
                Value = 1
            };

            // Nevada quotes, matched case-insensitively on the state code, cap the employee slider
            // at 50 instead of 100.
            if (_viewModel.newQuoteModel.USState.ToLower() == "nv")
            {
                sliderNumberofEmp.Maximum = 50;
            }

            sliderNumberofEmp.ValueChanged += (object sender, ValueChangedEventArgs args) =>
            {

                try
                {
                    // The cast truncates before snapping: a new value of 37.8 becomes 37, and with
                    // StepValue 1 it stays 37. With StepValue 5 the same value would give 37 / 5 =
                    // 7.4, rounded to 7, then 35.
                    double val = (int)args.NewValue;

                    double newStep = Math.Round(val / StepValue);

                    _viewModel.NumberofEmployees = Convert.ToInt32(newStep * StepValue);

                    // The error label is shown only when both values are below zero and hidden
                    // otherwise, so any slider move hides a label raised by CensusNextEvent.
                    if (_viewModel.NumberofEmployees < 0 && _viewModel.AvgAgeofEmployees < 0)
                    {
                        _viewModel.ErrorLabelVisible = true;
                    }
                    else
                    {
                        _viewModel.ErrorLabelVisible = false;
                    }
                }
                catch
                {

                }

            };

            var employeeNum = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                         new BrokerLabel("Likely Number of Employees",14)
                    {
                           HorizontalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#303030")
                    },


                         new BrokerLabel("0","NumberofEmployees")
                    {
                           HorizontalOptions = LayoutOptions.CenterAndExpand,
                            FontSize = 20,
                        TextColor = Color.FromHex("#0A0A0A")
                    }
                }},

                    sliderNumberofEmp,

                }
            };

            // The slider's initial Value is set before the handler is attached, so no ValueChanged
            // fires; this seeds the view model to match the slider.
            _viewModel.NumberofEmployees = 1;

            sliderAvgAge = new Slider
            {
                Maximum = 65,
                Minimum = 16,
                Value = 30
            };

            sliderAvgAge.ValueChanged += (object sender, ValueChangedEventArgs args) =>
            {
                _viewModel.AvgAgeofEmployees = (int)args.NewValue;

                if (_viewModel.NumberofEmployees < 0 && _viewModel.AvgAgeofEmployees < 0)
                {
                    _viewModel.ErrorLabelVisible = true;
                }
                else
                {
                    _viewModel.ErrorLabelVisible = false;
                }
            };

            var avgAgeofEmp = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Children =
                        {
                         new BrokerLabel("Average Age of Employees",14)
                    {
                           HorizontalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#303030")
                    },

                         new BrokerLabel("0","AvgAgeofEmployees")
                    {
                             FontSize = 20,
                           HorizontalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.FromHex("#0A0A0A")
                    }
                }},

                    sliderAvgAge
                }
            };

            // Seeds the view model with 30 for the same reason, matching the slider's initial
            // position.
            _viewModel.AvgAgeofEmployees = 30;

            var validationLabel = new Label()
            {
                Text = "Please must select the number of employee and avg age.",
                TextColor = Color.Red,
                FontSize = 12
            };
            // Shown when ErrorLabelVisible is true, which CensusNextEvent sets when either value
            // is not above zero.
            validationLabel.SetBinding(Label.IsVisibleProperty, "ErrorLabelVisible");
            var topContent = new StackLayout
            {
                Padding = new Thickness(30, 20, 30, 30),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 15,
                Children = {
                new QuoteNav(14,20,14,false,true,false),
                 employeeNum,
                 avgAgeofEmp,
                 validationLabel
                }

            };


            var addtoallplanbutton = new BrokerButton("Next", "NextCommand")
            {
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White,
                FontSize = 18
            };

            // Enabled state follows IsButtonEnabled, which CensusNextEvent sets back to true on
            // every outcome.
            addtoallplanbutton.SetBinding(StackLayout.IsEnabledProperty, "IsButtonEnabled");

            var bottompage = new BottomButton(addtoallplanbutton);

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children =
                {


                    topContent,

                }
            };

            // The census content and the Next button are combined by CommonLayout, then wrapped by
            // the AddLoadingIndicator extension.
            Content = new CommonLayout(content, bottompage).AddLoadingIndicator(false);

        }

        /// <summary>
        /// Subscribes on each appearance to pair with the unsubscribes in OnDisappearing. It then
        /// restores slider positions from the view model, so returning from the rates page shows
        /// the values entered before.
        /// </summary>
        protected override async void OnAppearing()
        {

            MessagingCenter.Subscribe<CommandMessage>(this, "BackEvent", async (commandMessage) =>
            {

                await BackEvent();
            });

            MessagingCenter.Subscribe<CommandMessage>(this, "CensusNextEvent", async (commandMessage) =>
            {

                await CensusNextEvent();
            });

            if (_viewModel.AvgAgeofEmployees > 0)
            {
                // Setting Value raises ValueChanged when it differs, which writes the same value
                // back to the view model.
                sliderAvgAge.Value = _viewModel.AvgAgeofEmployees;
            }

            if (_viewModel.NumberofEmployees > 0)
            {
                sliderNumberofEmp.Value = _viewModel.NumberofEmployees;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<CommandMessage>(this, "BackEvent");
            MessagingCenter.Unsubscribe<CommandMessage>(this, "CensusNextEvent");

        }


        /// <summary>
        /// Pops the top modal page of the application's main page and discards any exception, such
        /// as having no modal to pop.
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


        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Handles "CensusNextEvent". Members are added only when both values are above zero;
        /// otherwise the error label is shown and the page stays. Each successful Next pushes a new
        /// CarrierAndRatesView with a new view model built from QuoteMembers and the quote model.
        /// </summary>
        async Task CensusNextEvent()
        {
            try
            {
                _viewModel.IsBusy = true;

                if (_viewModel.NumberofEmployees > 0 && _viewModel.AvgAgeofEmployees > 0)
                {
                    await _viewModel.AddQuoteMembers(_viewModel.NumberofEmployees, _viewModel.AvgAgeofEmployees);

                    // Busy is cleared and Next re-enabled before the push, so the page is usable
                    // again when the user comes back to it.
                    _viewModel.IsBusy = false;
                    _viewModel.IsButtonEnabled = true;
                    await Navigation.PushAsync(new CarrierAndRatesView(new CarrierAndRatesViewModel(_viewModel.QuoteMembers,_viewModel.newQuoteModel)));
                }
                else
                {
                    _viewModel.IsButtonEnabled = true;
                    _viewModel.ErrorLabelVisible = true;
                    _viewModel.IsBusy = false;
                }


            }
            catch (Exception ex)
            {
                // If AddQuoteMembers or the push fails, the error is logged and Next can be
                // tapped again.
                _viewModel.IsBusy = false;
                _viewModel.IsButtonEnabled = true;
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Applies the same truncate-and-snap rule and error-label rule as the lambda attached to
        /// the employee slider.
        /// </summary>
        void sliderNumberofEmp_ValueChanged(object sender, ValueChangedEventArgs args)
        {

            try
            {
                double val = (int)args.NewValue;

                double newStep = Math.Round(val / StepValue);

                _viewModel.NumberofEmployees = Convert.ToInt32(newStep * StepValue);

                if (_viewModel.NumberofEmployees < 0 && _viewModel.AvgAgeofEmployees < 0)
                {
                    _viewModel.ErrorLabelVisible = true;
                }
                else
                {
                    _viewModel.ErrorLabelVisible = false;
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Casts the age to a whole number by truncation, so 30.9 becomes 30, and applies the same
        /// error-label rule.
        /// </summary>
        void sliderAvgAge_ValueChanged(object sender, ValueChangedEventArgs args)
        {

            _viewModel.AvgAgeofEmployees = (int)args.NewValue;

            if (_viewModel.NumberofEmployees < 0 && _viewModel.AvgAgeofEmployees < 0)
            {
                _viewModel.ErrorLabelVisible = true;
            }
            else
            {
                _viewModel.ErrorLabelVisible = false;
            }
        }
    }
}
