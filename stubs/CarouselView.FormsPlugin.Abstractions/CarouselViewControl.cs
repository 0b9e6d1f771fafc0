// Stand-in for the CarouselView.FormsPlugin library: shows the item at Position of ItemsSource
// through ItemTemplate and raises PositionSelected; indicator and arrow settings only hold their
// values.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation
    {
        Horizontal,
        Vertical
    }

    public enum IndicatorsShape
    {
        Circle,
        Square
    }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition(true));

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }

        DataTemplate itemTemplate;
        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; ShowPosition(false); } }

        public CarouselViewOrientation Orientation { get; set; }
        public Color IndicatorsTintColor { get; set; }
        public Color CurrentPageIndicatorTintColor { get; set; }
        public IndicatorsShape IndicatorsShape { get; set; }
        public int InterPageSpacing { get; set; }
        public bool AnimateTransition { get; set; }
        public bool ShowIndicators { get; set; }
        public bool ShowArrows { get; set; }
        public Color ArrowsBackgroundColor { get; set; }
        public Color ArrowsTintColor { get; set; }
        public float ArrowsTransparency { get; set; }

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null) oldItems.CollectionChanged -= ItemsChanged;
            if (newItems != null) newItems.CollectionChanged += ItemsChanged;
            ShowPosition(false);
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => ShowPosition(false);

        void ShowPosition(bool selected)
        {
            // Only the item at Position gets a view, built anew on each change, and a Position
            // past the end, a null item or no template empties the control; the library's carousel
            // lays out a page per item and lets the user swipe between them.
            var item = ItemsSource?.Cast<object>().ElementAtOrDefault(Position);
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = (View)template.CreateContent();
            view.BindingContext = item;
            Content = view;
            if (selected) PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = Position });
        }
    }
}
