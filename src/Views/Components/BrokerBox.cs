/*
 * A box view whose visibility is set once by the constructor argument.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class BrokerBox: BoxView
    {
        public BrokerBox(bool isVisible)
        {
            IsVisible = isVisible;
        }
    }
}
