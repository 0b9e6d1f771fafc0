/*
 * A toolbar item preset with the close icon image and the text Close.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class ToolbarIcon:ToolbarItem
	{
		public ToolbarIcon()
		{
			IconImageSource = "closeIcon.png";
			Text = "Close";
		}
	}
}
