/*
 * Shows the bound CarrierAndRates list as a carousel with arrows and no indicators, sized by
 * CarouselHeight; LoadDataTemplate builds each card.
 */
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Template
{
    /// <summary>
    /// The carousel of the view model's carriers, one card each.
    /// </summary>
    public partial class CarrierAndRatesCarousel
    {
        public CarrierAndRatesCarousel()
        {
            var carousel = new CarouselViewControl
            {
                ItemTemplate = new DataTemplate(LoadDataTemplate),
                ShowArrows = true,
                ShowIndicators = false
            };
            carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "CarrierAndRates");
            carousel.SetBinding(HeightRequestProperty, "CarouselHeight");
            Content = carousel;
        }
    }
}
