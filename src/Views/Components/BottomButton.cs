/*
 * Wraps a caller-supplied button in a borderless, shadowless, transparent frame with 15 units of
 * horizontal and 10 of vertical padding. The button sits in two nested stacks so it stretches
 * across the frame's full width.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class BottomButton: Frame
	{
		public BottomButton(Button button)
		{
			HasShadow = false;
			Padding = new Thickness(15, 10, 15, 10);
			CornerRadius = 0.0f;
			BackgroundColor = Color.Transparent;
			Content = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children =
			   {
				   new StackLayout
				   {
						 HorizontalOptions = LayoutOptions.FillAndExpand,
						 Children =
					   {
						   button
					   }
				   }
			   }
			};
		}
	}
}
