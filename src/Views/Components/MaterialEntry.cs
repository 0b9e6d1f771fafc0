/*
 * Text entries with a transparent background and the Regular Roboto Condensed font. iOS uses the
 * font's name, Android the asset file with the family after '#', and other platforms the default
 * font. The second form also sets placeholder text.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class MaterialEntry:Entry
	{
		public MaterialEntry()
		{
			BackgroundColor = Color.Transparent;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
		}

		public MaterialEntry(string placeholder)
		{
			Placeholder = placeholder;
			BackgroundColor = Color.Transparent;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
		}
	}
}
