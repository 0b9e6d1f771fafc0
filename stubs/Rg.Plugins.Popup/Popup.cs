// Stand-in for the Rg.Plugins.Popup library: a popup page is pushed as a modal page.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation navigation, Pages.PopupPage page, bool animate = true)
        {
            return navigation.PushModalAsync(page, animate);
        }
    }
}
