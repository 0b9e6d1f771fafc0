/*
 * Builds, in code, the view for one carousel card: a padded root grid holding a rounded white card
 * whose scrollable body shows a carrier header followed by captioned, data-bound rows split by
 * thin separators. LoadDataTemplate assembles the tree, and the small factory methods below make
 * the labels, separators and sections. Every style value comes through FindResource, which looks
 * in this view's own Resources first and then in the application's. Bindings are set by path only,
 * so the texts and logo appear once the card's BindingContext is an object exposing those
 * properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;    

namespace GARVADEX.BrokerApp.Views.Template
{
    public partial class CarrierAndRatesCarousel : ContentView
    {
        /// <summary>
        /// Every call creates new controls, so no view instance is shared between two cards. The
        /// root grid's 40-unit bottom padding keeps space below each card.
        /// </summary>
        private object LoadDataTemplate()
        {
            var root = new Grid
            {
                Padding = new Thickness(10, 10, 10, 40),
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var card = new GARVADEX.BrokerApp.Control.RoundedContentView();
            Grid.SetRow(card, 0);
            card.SetValue(GARVADEX.BrokerApp.Control.RoundedContentView.CornerRadiusProperty, 32f);
            // FindResource returns object, so these casts fail at runtime if a resource under that
            // key holds another type.
            card.BackgroundColor = (Color)FindResource("WhiteColor");

            var carrierName = new Label
            {
                FontSize = (double)FindResource("FontSize20"),
                TextColor = (Color)FindResource("HeadingBlack"),
                FontFamily = (string)FindResource("RobotoCondensedRegular"),
                HorizontalOptions = LayoutOptions.Start
            };
            // Binding by path means the label keeps no text until a BindingContext with a
            // CarrierName property is set.
            carrierName.SetBinding(Label.TextProperty, "CarrierName");

            var carrierLogo = new Image
            {
                HeightRequest = 50,
                WidthRequest = 50
            };
            carrierLogo.SetBinding(Image.SourceProperty, "CarrierLogo");

            var benefitIcon = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new Image
                    {
                        // The icon is fixed, so every card shows the same image here; only the
                        // bound texts and the logo differ per item.
                        Source = "icon_medical.png",
                        HeightRequest = 20
                    }
                }
            };

            var benefitType = CreateLabel("FontSize18", LayoutOptions.EndAndExpand);
            // A binding path must match the source property name exactly. When it does not,
            // Xamarin.Forms leaves the text unset and does not throw.
            benefitType.SetBinding(Label.TextProperty, "BenfitType");

            // The logo, the icon row and the benefit label stack vertically on the right of the
            // header, opposite the carrier name.
            var logoSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { carrierLogo, benefitIcon, benefitType }
            };

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { carrierName, logoSection }
            };

            // Child order here is the on-screen order from top to bottom. The last two sections
            // have no separator between them.
            var details = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children =
                {
                    header,
                    CreateSeparator(),
                    CreateSection(StackOrientation.Vertical, LayoutOptions.FillAndExpand,
                        CreateCaptionLabel("EFFECTIVE DATE"),
                        CreateValueLabel("EffectiveDate")),
                    CreateSection(StackOrientation.Horizontal, LayoutOptions.StartAndExpand,
                        CreateValueLabel("MetalRangeLable")),
                    CreateSeparator(),
                    CreateSection(StackOrientation.Vertical, LayoutOptions.FillAndExpand,
                        CreateCaptionLabel("PREMIUM RANGE"),
                        CreateValueLabel("MonthlyPremium")),
                    CreateSeparator(),
                    CreateSection(StackOrientation.Vertical, LayoutOptions.FillAndExpand,
                        CreateCaptionLabel("LOWEST COST BASED ON"),
                        CreateValueLabel("LowestCostBasedOn")),
                    CreateSeparator(),
                    CreateSection(StackOrientation.Vertical, LayoutOptions.FillAndExpand,
                        CreateCaptionLabel("HIGHEST COST BASED ON"),
                        CreateValueLabel("HighestCostBasedOn")),
                    CreateSection(StackOrientation.Vertical, LayoutOptions.FillAndExpand,
                        CreateCaptionLabel("MINIMUM EMPLOYER CONTRIBUTION"),
                        CreateValueLabel("EmployerContribution"))
                }
            };

            var detailsGrid = new Grid();
            detailsGrid.Children.Add(details);

            var body = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10, 15, 15),
                Children = { detailsGrid }
            };

            // The body sits in a ScrollView so that long content scrolls inside the rounded card
            // instead of stretching the card.
            card.Content = new ScrollView { Content = body };
            root.Children.Add(card);
            return root;
        }

        /// <summary>
        /// An entry in this view's own Resources shadows an application-level entry with the same
        /// key. If neither dictionary holds the key, the application dictionary's indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Shared base for caption and value labels: light grey text in the condensed font, with
        /// only the size key and horizontal placement varying.
        /// </summary>
        private Label CreateLabel(string fontSizeKey, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                HorizontalOptions = horizontalOptions,
                FontSize = (double)FindResource(fontSizeKey),
                TextColor = (Color)FindResource("LiteGreyColor"),
                FontFamily = (string)FindResource("RobotoCondensedRegular")
            };
        }

        /// <summary>
        /// Caption labels carry fixed text at size 12.
        /// </summary>
        private Label CreateCaptionLabel(string text)
        {
            var label = CreateLabel("FontSize12", LayoutOptions.StartAndExpand);
            label.Text = text;
            label.HorizontalTextAlignment = TextAlignment.Start;
            return label;
        }

        /// <summary>
        /// Value labels take their text from the bound property named by path, at size 18.
        /// </summary>
        private Label CreateValueLabel(string path)
        {
            var label = CreateLabel("FontSize18", LayoutOptions.StartAndExpand);
            label.SetBinding(Label.TextProperty, path);
            label.HorizontalTextAlignment = TextAlignment.Start;
            return label;
        }

        /// <summary>
        /// A one-unit-high BoxView that stretches across the stack, used as a divider line.
        /// </summary>
        private BoxView CreateSeparator()
        {
            return new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = (Color)FindResource("BoxColor")
            };
        }

        /// <summary>
        /// Static because it reads no resources. Children are added in argument order, and an empty
        /// argument list gives an empty section.
        /// </summary>
        private static StackLayout CreateSection(StackOrientation orientation, LayoutOptions horizontalOptions, params View[] children)
        {
            var section = new StackLayout
            {
                Orientation = orientation,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = LayoutOptions.Start
            };
            foreach (var child in children)
                section.Children.Add(child);
            return section;
        }
    }
}
