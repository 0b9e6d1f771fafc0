/*
 * Draws a three-step header for a quote: Group Details, Census, and Carrier and Rates. Each step
 * is a centred label over a 2-unit bar in the secondary colour. The caller chooses each label's
 * font size and whether each bar is visible. The steps sit in a horizontal stack where each
 * expands to share the width. Zero-size box views sit between them, and with spacing 0 the steps
 * meet edge to edge. The header is a transparent rounded view with a corner radius of 10 and no
 * padding or shadow.
 */
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Control;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class QuoteNav:RoundedContentView
	{
		public QuoteNav(int groupDetailsFont,int censusFont,int carrierAndRatesFont,bool groupDetailsBar,bool censusBar,bool carrierAndRatesBar)
		{
			HasShadow = false;
			Padding = new Thickness(0, 0, 0, 0);
            CornerRadius = 10f;
			BackgroundColor = Color.Transparent;

			Content = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 0, 0, 0),
				Spacing = 0,
				BackgroundColor = Color.Transparent,
				Children = {
                    new StackLayout
					{	BackgroundColor = Color.Transparent,
						Padding = new Thickness(0, 0, 0, 0),
                        Orientation=StackOrientation.Horizontal,
						Spacing=0,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
                            new StackLayout
							{
								// Like the other two steps, the bar stacks below the label.
								HorizontalOptions=LayoutOptions.FillAndExpand,
								Orientation=StackOrientation.Vertical,
								Spacing=5,
								Children={
									new BrokerLabel("Group Details",groupDetailsFont)
									{
										// The label size comes from groupDetailsFont through the
										// size-taking BrokerLabel constructor, which sets no
										// custom font family. The bar's 5-unit left margin insets
										// it from the step's left edge. When groupDetailsBar is
										// false the bar is hidden, and the stack lays out no space
										// for it.
										TextColor = ConfigurationManager.SecondaryColor,
										BackgroundColor = Color.Transparent,
										HorizontalTextAlignment = TextAlignment.Center
									},
									new BrokerBox(groupDetailsBar)
									{
										BackgroundColor = ConfigurationManager.SecondaryColor,
										HeightRequest = 2,
										Margin = new Thickness(5,0,0,0)
									}
								}
							},
							new BoxView
							{
							   HeightRequest=0,
								WidthRequest=0,
								BackgroundColor=Color.Transparent
							},
							new StackLayout
							{
								HorizontalOptions=LayoutOptions.FillAndExpand,
								Spacing=5,
								Children={
									new BrokerLabel("Census",censusFont)
									{
										// Styled like the first step, with the size taken from
										// censusFont and the bar shown only when censusBar is
										// true.
										TextColor = ConfigurationManager.SecondaryColor,
										BackgroundColor = Color.Transparent,
										HorizontalTextAlignment = TextAlignment.Center
									},
									new BrokerBox(censusBar)
									{
										BackgroundColor = ConfigurationManager.SecondaryColor,
										HeightRequest = 2,
										Margin = new Thickness(5,0,0,0)
									}
								}
							},
							new BoxView
							{
							   HeightRequest=0,
								WidthRequest=0,
								BackgroundColor=Color.Transparent
							},
							new StackLayout
							{
								HorizontalOptions=LayoutOptions.FillAndExpand,
								Spacing=5,
								Children={
									new BrokerLabel("Carrier and Rates",carrierAndRatesFont)
									{
										// Styled like the other steps, with the size taken from
										// carrierAndRatesFont and the bar shown only when
										// carrierAndRatesBar is true.
										TextColor = ConfigurationManager.SecondaryColor,
										BackgroundColor = Color.Transparent,
										HorizontalTextAlignment = TextAlignment.Center
									},
									new BrokerBox(carrierAndRatesBar)
									{
										BackgroundColor = ConfigurationManager.SecondaryColor,
										HeightRequest = 2,
										Margin = new Thickness(5,0,0,0)
									}
								}
							},
						}
					}
				}
			};

		}
	}
}
