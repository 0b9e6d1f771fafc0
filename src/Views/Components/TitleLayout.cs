/*
 * Builds title rows in two forms. The label-only form centres a size-38 label in the dark label
 * colour. The image form left-aligns the image with the label to its right in the same dark
 * colour, and adds 20 units of top padding to the row.
 */
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class TitleLayout:StackLayout
	{
		public TitleLayout(string label)
		{
			Padding = new Thickness(0, 0, 0, 0);
			Orientation = StackOrientation.Horizontal;
			HorizontalOptions = LayoutOptions.CenterAndExpand;
			foreach (var child in new View[] {
				new StackLayout{
					HorizontalOptions=LayoutOptions.CenterAndExpand,
					Padding=new Thickness(0,0,0,0),
					Children={
						new BrokerLabel(label){
							FontSize=38,
							HorizontalOptions=LayoutOptions.CenterAndExpand,
							TextColor=ConfigurationManager.LableDark
						}
					}
				}
			}) Children.Add(child);
		}

		/// <summary>
		/// fontSize is accepted but the label is always built at 24. leftPadding is the left gap
		/// between image and text, 40 by default.
		/// </summary>
		public TitleLayout(string label,Image image,int fontSize=38,int leftPadding = 40)
		{
			Padding = new Thickness(0, 20, 0, 0);
			Orientation = StackOrientation.Horizontal;
			HorizontalOptions = LayoutOptions.StartAndExpand;
			// The text stack's 10-unit top padding adds to the row's 20, so the label sits 10
			// units below the image's top edge.
			foreach (var child in new View[] {
				new StackLayout{
					HorizontalOptions=LayoutOptions.Start,
					Children={
						image
					}
				},
				new StackLayout{
					HorizontalOptions=LayoutOptions.Start,
					Padding=new Thickness(leftPadding,10,0,0),
					Children={
                        new BrokerLabel(label,24){
							HorizontalOptions=LayoutOptions.CenterAndExpand,
							TextColor=ConfigurationManager.LableDark
						}
					}
				}
			}) Children.Add(child);
		}
	}
}
