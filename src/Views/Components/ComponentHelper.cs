/*
 * An extension that lays a busy spinner over a stack of page content. The content, optionally
 * wrapped in a filling ScrollView, fills the whole AbsoluteLayout. The spinner sits on top of it
 * in a centred box. Both its visibility and its running state bind to IsBusy on the binding
 * context.
 */
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public static class ComponentHelper
	{
		public static AbsoluteLayout AddLoadingIndicator(this StackLayout mainContent, bool scroll = true)
		{
			View mainChildren;
			
			// With scroll false the stack is placed as it is, without a ScrollView around it.
			if (scroll)
			{
				mainChildren = new StackLayout
				{
					Children = { new ScrollView { Content = mainContent, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand } },
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.StartAndExpand
				};
			}
			else
			{
				mainChildren = mainContent;
			}

			var content = new ContentView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Content = mainChildren
			};

			// Scale is 2 on iOS and 0.5 elsewhere; IsRunning starts true but follows the IsBusy
			// binding once a context provides it.
			var activityIndicator = new ActivityIndicator
			{
				Color = ConfigurationManager.MenuBarBackGroundColor,
				Scale = Device.RuntimePlatform == Device.iOS ? 2 : 0.5,
				IsRunning = true,
			};

			activityIndicator.SetBinding(ActivityIndicator.IsVisibleProperty, "IsBusy");
			activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");


			// The rectangles are proportional: (0,0,1,1) fills the layout, and (0.5,0.5,0.25,0.25)
			// centres a box a quarter of the width and height. The spinner is added last, so it
			// draws above the content.
			return new AbsoluteLayout
			{
                 Children =
                 {
					   { content, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All },
                       { activityIndicator, new Rectangle(0.5, 0.5, 0.25, 0.25), AbsoluteLayoutFlags.All }
                 }
			};
		}
	}
}
