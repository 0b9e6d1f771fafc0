/*
 * A transparent page that holds nothing but a white activity indicator, centred both ways and
 * running from construction, with no binding to stop it.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
    public class LoadingModal: ContentPage
    {
        public LoadingModal()
        {
            BackgroundColor = Color.Transparent;
            Content = new ContentView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Content = new ActivityIndicator
                {
                    Color = Color.White,
                    IsRunning = true,
                    IsVisible = true
                }
            };
        }
    }
}
