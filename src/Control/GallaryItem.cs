/*
 * Holds one carousel entry as a Xamarin.Forms view. Its five double values and its quote are
 * bindable properties, so a layout or a binding can set and read them through GetValue and
 * SetValue. Setting InforceCase replaces the view's whole content with a label that shows the
 * quote's NameLable. A null quote gives a label with no text. The double properties have no change
 * callbacks, so setting them changes nothing in this view by itself.
 */
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Control
{
    /// <summary>
    /// An inforce case in the carousel, with the bounds of its premium.
    /// </summary>
    public class GallaryItem : ContentView
    {
        public static readonly BindableProperty PriorityProperty = BindableProperty.Create(nameof(Priority), typeof(double), typeof(GallaryItem));
        public static readonly BindableProperty UpperBoundsProperty = BindableProperty.Create(nameof(UpperBounds), typeof(double), typeof(GallaryItem));
        public static readonly BindableProperty LowerBoundsProperty = BindableProperty.Create(nameof(LowerBounds), typeof(double), typeof(GallaryItem));
        public static readonly BindableProperty TargetBoundsProperty = BindableProperty.Create(nameof(TargetBounds), typeof(double), typeof(GallaryItem));
        public static readonly BindableProperty CurrentBoundsProperty = BindableProperty.Create(nameof(CurrentBounds), typeof(double), typeof(GallaryItem));
        /// <summary>
        /// The callback runs on every change of the value, including a change to null. It builds a
        /// new Label each time instead of updating the old one, so any content set on the view
        /// elsewhere is replaced.
        /// </summary>
        public static readonly BindableProperty InforceCaseProperty = BindableProperty.Create(nameof(InforceCase), typeof(QuoteModel), typeof(GallaryItem),
            propertyChanged: (b, o, n) => ((GallaryItem)b).Content = new Label { Text = (n as QuoteModel)?.NameLable });

        public double Priority
        {
            get { return (double)GetValue(PriorityProperty); }
            set { SetValue(PriorityProperty, value); }
        }
        public double UpperBounds
        {
            get { return (double)GetValue(UpperBoundsProperty); }
            set { SetValue(UpperBoundsProperty, value); }
        }
        public double LowerBounds
        {
            get { return (double)GetValue(LowerBoundsProperty); }
            set { SetValue(LowerBoundsProperty, value); }
        }
        public double TargetBounds
        {
            get { return (double)GetValue(TargetBoundsProperty); }
            set { SetValue(TargetBoundsProperty, value); }
        }
        public double CurrentBounds
        {
            get { return (double)GetValue(CurrentBoundsProperty); }
            set { SetValue(CurrentBoundsProperty, value); }
        }
        public QuoteModel InforceCase
        {
            get { return (QuoteModel)GetValue(InforceCaseProperty); }
            set { SetValue(InforceCaseProperty, value); }
        }
    }
}
