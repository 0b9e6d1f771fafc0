/*
 * Shows provider search results in a carousel bound to Providers and sized by CarouselHeight. Each
 * card binds its name and rebuilds its location buttons whenever its binding context changes, so
 * the buttons always match the current Provider. Tapping a location passes that location and its
 * button to the view model's SelectProvider.
 */
using System.Collections.Generic;
using CarouselView.FormsPlugin.Abstractions;
using GARVADEX.BrokerApp.Control;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Template
{
    /// <summary>
    /// The providers of a search, a card each, whose location rows select the location.
    /// </summary>
    public class ProviderResultCarousel : ContentView
    {
        public ProviderResultCarousel(ProviderSearchResultViewModel viewModel)
        {
            var carousel = new CarouselViewControl
            {
                ShowArrows = true,
                ShowIndicators = false,
                ItemTemplate = new DataTemplate(() => ProviderCard(viewModel))
            };
            carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "Providers");
            carousel.SetBinding(HeightRequestProperty, "CarouselHeight");
            Content = carousel;
        }

        static View ProviderCard(ProviderSearchResultViewModel viewModel)
        {
            var name = new Label { FontSize = 20, TextColor = (Color)Application.Current.Resources["HeadingBlack"] };
            name.SetBinding(Label.TextProperty, "Name");
            var locations = new StackLayout();
            var card = new RoundedContentView { CornerRadius = 15, HasShadow = false, BackgroundColor = Color.White, Content = new StackLayout { Children = { name, locations } } };
            // Runs each time the card gets an item; clearing first keeps an earlier item's buttons
            // from staying.
            card.BindingContextChanged += (sender, e) =>
            {
                locations.Children.Clear();
                // A context that is not a Provider, or has null Locations, leaves the card with no
                // buttons.
                foreach (var location in (card.BindingContext as Provider)?.Locations ?? new List<Location>())
                {
                    var row = new Button
                    {
                        Text = location.Address + "\n" + location.LocationLabel + "\n" + location.SpecialitiesLabel + "\n" + location.CarrierNames,
                        BackgroundColor = Color.FromHex("#E0E0E0"),
                        TextColor = ConfigurationManager.BackgroundColorDark
                    };
                    // Captures this iteration's location and button, so each button selects its
                    // own location.
                    row.Clicked += (s, a) => viewModel.SelectProvider(location, row);
                    locations.Children.Add(row);
                }
            };
            return new Grid { Padding = new Thickness(10), Children = { card } };
        }
    }
}
