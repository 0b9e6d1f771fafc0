/*
 * Splits a page vertically into scrollable content and a footer. The content goes inside a
 * vertical ScrollView, held in a start-aligned stack that expands. The footer frame goes in an
 * end-aligned stack, which pushes it toward the bottom when the content is short.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class CommonLayout:StackLayout
	{
		public CommonLayout(StackLayout content,Frame footer)
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;
			Orientation = StackOrientation.Vertical;
			foreach (var child in new View[] {
				new StackLayout{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.StartAndExpand,
					Children={
						new ScrollView{
							Orientation = ScrollOrientation.Vertical,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							VerticalOptions = LayoutOptions.FillAndExpand,
							Content = content
						}
					}
				},
				new StackLayout{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.EndAndExpand,
					Children={
                        footer
					}
				}
			}) Children.Add(child);
		}
	}
}
