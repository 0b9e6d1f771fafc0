/*
 * A popup page with a fixed message and an OK button that closes it. Colours and text styles are
 * looked up from the application's resources, so the PrimaryColor and HeadingBlack keys must
 * exist.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.PopUp
{
    /// <summary>
    /// Tells a broker who is not eligible that service requests are not available.
    /// </summary>
    public class CustomMessagePopUp : PopupPage
    {
        public CustomMessagePopUp()
        {
            var close = new Button { Text = "OK", BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"], TextColor = Color.White, CornerRadius = 22 };
            // Closing uses PopModalAsync on this page's Navigation, which removes the top page of
            // its modal stack.
            close.Clicked += async (s, e) => await Navigation.PopModalAsync();
            Content = new StackLayout
            {
                Padding = 30,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                Children =
                {
                    new Label { Text = "Service requests are not available for your account. Please contact your account manager.", TextColor = (Color)Application.Current.Resources["HeadingBlack"] },
                    close
                }
            };
        }
    }
}
