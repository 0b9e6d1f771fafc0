/*
 * Builds the per-item DataTemplate for a list of in-force policy cards. Each time the template is
 * instantiated, it creates a fresh tree of labels, images and divider lines. These are bound to
 * properties of the item's binding context, stacked inside a rounded white card within a
 * ScrollView, and returned in a padded Grid. Fonts, sizes and colors are read from
 * Application.Current.Resources while the views are built, so every key used here must exist there
 * with the matching type. The only behavior wired up is a tap recognizer on the policy-number row,
 * which routes to this page's PolicyNumbers_Tapped handler.
 */
using GARVADEX.BrokerApp.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    public partial class InforceBusinessPage : ContentView
    {
        /// <summary>
        /// Returns a template rather than a view. The lambda runs once per rendered item, so no
        /// label, image or recognizer is shared between items. Nothing is built until the list asks
        /// the template for content.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // The ResourceDictionary indexer throws KeyNotFoundException for an absent key,
                // and the cast throws InvalidCastException if the stored value has another type.
                // Either failure breaks item creation.
                var regular = (string)Application.Current.Resources["RobotoCondensedRegular"];
                // These three variables hold resource keys, not numbers. Each label looks up its
                // key and casts the result to double.
                var fontSize = "FontSize18";

                var titleFontSize = "FontSize20";
                var smallFontSize = "FontSize12";
                // Create views with bindings for displaying each property.
                Label carrierLabel = new Label { FontFamily = regular, FontSize = (double)Application.Current.Resources[titleFontSize], TextColor = (Color)Application.Current.Resources["HeadingBlack"], HorizontalOptions = LayoutOptions.Start };
                // The binding path must match the item's property name exactly, spelling included.
                // An unmatched path leaves the text empty instead of throwing.
                carrierLabel.SetBinding(Label.TextProperty, "CarrierLable");

                // The fixed 50 by 50 size keeps the header height steady whatever the bound logo's
                // native size.
                var carrierLogo = new Image { HeightRequest = 50, WidthRequest = 50 };
                carrierLogo.SetBinding(Image.SourceProperty, "CarrierLogo");

                var medicalIcon = new Image { Source = "icon_medical.png", HeightRequest = 20 };
                // Each coverage icon hides only when its bound value is false, so the row shows
                // just the coverages the item reports.
                medicalIcon.SetBinding(Image.IsVisibleProperty, "_hasMedical");

                var dentalIcon = new Image { Source = "icon_dental.png", HeightRequest = 20 };
                dentalIcon.SetBinding(Image.IsVisibleProperty, "_hasDental");

                var visionIcon = new Image { Source = "icon_vision.png", HeightRequest = 20 };
                visionIcon.SetBinding(Image.IsVisibleProperty, "_hasVision");

                var coverageIcons = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        medicalIcon, dentalIcon, visionIcon
                    }
                };

                // EndAndExpand pushes the logo-and-icons column to the right edge, opposite the
                // carrier name.
                var logoAndIcons = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Children = {
                        carrierLogo,
                        coverageIcons
                    }
                };

                var itemHeader = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                        carrierLabel,
                        logoAndIcons
                    }
                };

                // Identical 1-unit BoxViews act as section dividers. A new instance is needed for
                // each position because a view can have only one parent.
                var headerLine = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1, BackgroundColor = (Color)Application.Current.Resources["BoxColor"] };

                // Status
                var statusLabel = new Label { Text = "CASE STATUS", FontSize = (double)Application.Current.Resources[smallFontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)App.Current.Resources["LiteGreyColor"] };
                // The caption sits alone in its own row, above the bound status value, instead of
                // beside it like the later sections.
                var itemStatusTitle = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Children = { statusLabel } };

                var statusValue = new Label { FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                // Shows the item's UnderwritingStatus text in the larger font under the small
                // caption.
                statusValue.SetBinding(Label.TextProperty, "UnderwritingStatus");

                var itemStatus = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Children = { statusValue }
                };
                var statusLine = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1, BackgroundColor = (Color)Application.Current.Resources["BoxColor"] };

                // Effective

                var effectiveCaption = new Label { Text = "Effective Since", FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                var effectiveLabel = new Label { FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                effectiveLabel.SetBinding(Label.TextProperty, "EffectiveDateLable");
                // Caption and value both expand. StartAndExpand and EndAndExpand place them at
                // opposite ends of the row.
                var itemSince = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Children = { effectiveCaption, effectiveLabel } };
                var sinceLine = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1, BackgroundColor = (Color)Application.Current.Resources["BoxColor"] };

                // Renewal
                var updateLabel = new Label { Text = "Updated Renewal Date", FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                var updateDateLabel = new Label { FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                // The format applies only when the bound value is formattable, such as a DateTime.
                // It yields a two-digit month and day and a four-digit year. A plain string value
                // is shown unchanged, and null shows as empty.
                updateDateLabel.SetBinding(Label.TextProperty, "RenewalEffectiveDate", stringFormat: "{0:MM/dd/yyyy}");
                var itemNextBillingDate = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Children = { updateLabel, updateDateLabel } };
                var renewalLine = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1, BackgroundColor = (Color)Application.Current.Resources["BoxColor"] };

                //Policy Number
                var policyGestureRecognizer = new TapGestureRecognizer()
                {
                    NumberOfTapsRequired = 1,
                    CommandParameter = "--",
                };
                // Every item instance subscribes its own recognizer. The handler receives "--" as
                // the TappedEventArgs parameter for every item, so the tapped item has to come
                // from the sender's BindingContext.
                policyGestureRecognizer.Tapped += PolicyNumbers_Tapped;

                // The fixed height of 25 keeps the row's size and tap area constant even when its
                // children are hidden.
                var itemPolicy = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 25, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
                // The recognizer is attached to the row, not the label, so taps on the label, the
                // arrow or the empty space between them all fire it.
                itemPolicy.GestureRecognizers.Add(policyGestureRecognizer);
                var policyLabel = new Label { Text = "Policy Numbers", FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                // DisplayPolicy hides only the label and arrow. The row itself stays in the layout
                // and keeps its recognizer.
                policyLabel.SetBinding(Label.IsVisibleProperty, new Binding("DisplayPolicy"));
                // The top margin of 5 lowers the 15-unit arrow to line up with the 18-size text
                // beside it.
                var arrow = new Image() { HeightRequest = 15, VerticalOptions = LayoutOptions.Center, Source = "arrow.png", Margin = new Thickness(2, 5, 0, 0), HorizontalOptions = LayoutOptions.EndAndExpand };
                // Label.IsVisibleProperty is the inherited VisualElement property, so it applies
                // to this Image as well.
                arrow.SetBinding(Label.IsVisibleProperty, new Binding("DisplayPolicy"));
                itemPolicy.Children.Add(policyLabel);
                itemPolicy.Children.Add(arrow);
                // This divider closes the policy section. The last-payment block below has no
                // divider after it.
                var policyLine = new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = 1, BackgroundColor = (Color)Application.Current.Resources["BoxColor"] };

                //Last Payment
                var lastPayment = new Label { Text = "Last Premium Payment", FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                var lastPaymentValue = new Label { FontSize = (double)Application.Current.Resources[fontSize], HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                // Shows the payment amount text on the right of the caption row.
                lastPaymentValue.SetBinding(Label.TextProperty, "LastPaymentLable");
                var itemLastPayment = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Children = { lastPayment, lastPaymentValue } };

                var lastPaymentDate = new Label { FontSize = (double)Application.Current.Resources[smallFontSize], HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, FontFamily = regular, TextColor = (Color)Application.Current.Resources["LiteGreyColor"] };
                // The payment date goes in a separate row beneath the amount, in the small 12-size
                // font.
                lastPaymentDate.SetBinding(Label.TextProperty, "LastPaymentDateLable");
                var itemLastPaymentDate = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start, Children = { lastPaymentDate } };

                // The order of children in the innermost vertical stack sets the card's
                // top-to-bottom order. Adding, removing or swapping a section means editing that
                // list.
                var card = new RoundedContentView
                {
                    BackgroundColor = (Color)Application.Current.Resources["WhiteColor"],
                    Content = new ScrollView
                    {
                        Content = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = {
                                new StackLayout
                                {
                                    // The padding of 15, 10, 15, 15 keeps content away from the
                                    // rounded corners on every side.
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Padding = new Thickness(15, 10, 15, 15),
                                    Children = {
                                        new Grid
                                        {
                                            // The single-cell Grid holds only the vertical stack,
                                            // which fills its one cell.
                                            Children = {
                                                new StackLayout()
                                                {
                                                    // Vertical orientation stacks each header, section
                                                    // row and divider one under another.
                                                    Orientation = StackOrientation.Vertical,
                                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                                    Children = {
                                                        itemHeader,
                                                        headerLine,
                                                        itemStatusTitle,
                                                        itemStatus,
                                                        statusLine,
                                                        itemSince,
                                                        sinceLine,
                                                        itemNextBillingDate,
                                                        renewalLine,
                                                        itemPolicy,
                                                        policyLine,
                                                        itemLastPayment,
                                                        itemLastPaymentDate
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                };
                // The corner radius is applied after construction through the bindable property,
                // with 32 given as a float.
                card.SetValue(RoundedContentView.CornerRadiusProperty, 32f);
                // This puts the card in row 0 of whichever Grid it is added to. The root below
                // defines no rows, so it keeps the default single row.
                Grid.SetRow(card, 0);

                // The bottom padding of 64, against 10 on the other sides, leaves a gap under each
                // card before the next item.
                var root = new Grid { Padding = new Thickness(10, 10, 10, 64) };
                root.Children.Add(card);
                // The root Grid becomes the template's content for this item and inherits the item
                // as its BindingContext, which every binding above resolves against.
                return root;
            });
        }
    }
}
