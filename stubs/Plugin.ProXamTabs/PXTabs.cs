// Stand-in for the Plugin.ProXamTabs library: a tab bar below the selected tab's view; tapping a
// tab selects it and runs TabSelectedCommand.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.ProXamTabs.Shared
{
    public class PXTab : BindableObject
    {
        bool isSelected;

        public int TabId { get; set; }
        public View TabView { get; set; }
        public string Text { get; set; }
        public string SelectedImage { get; set; }
        public string UnselectedImage { get; set; }
        public Color SelectedColor { get; set; }
        public Color UnSelectedColor { get; set; }
        public double TextSize { get; set; }
        public double ImageSize { get; set; }
        public int BadgeCount { get; set; }
        public Color BadgeColor { get; set; }
        public double TabPadding { get; set; }
        public Color BackgroundColor { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; OnPropertyChanged(); }
        }
    }

    public class PXTabsView : ContentView
    {
        readonly ContentView body = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        readonly StackLayout bar = new StackLayout { Orientation = StackOrientation.Horizontal };
        List<PXTab> tabs = new List<PXTab>();

        public PXTabsView()
        {
            Content = new StackLayout { Children = { body, bar } };
        }

        public ICommand TabSelectedCommand { get; set; }
        public Color SliderColor { get; set; }
        public bool IsBorderOnBottom { get; set; }
        public bool IsBorderVisible { get; set; }
        public bool IsSliderOnBottom { get; set; }
        public bool IsSliderVisible { get; set; }
        public bool IsTabBarOnTop { get; set; }

        public List<PXTab> Tabs
        {
            get => tabs;
            set
            {
                tabs = value;
                bar.Children.Clear();
                foreach (var tab in tabs)
                {
                    var button = new Button { Text = tab.Text, BackgroundColor = tab.BackgroundColor, TextColor = tab.UnSelectedColor, FontSize = tab.TextSize };
                    button.Clicked += (s, e) => Select(tab);
                    tab.PropertyChanged += (s, e) => { if (tab.IsSelected) body.Content = tab.TabView; };
                    bar.Children.Add(button);
                }
                Select(tabs.FirstOrDefault(), false);
            }
        }

        /// <summary>What a tap on a tab does.</summary>
        public void Select(PXTab tab, bool runCommand = true)
        {
            if (tab == null) return;
            foreach (var other in tabs) other.IsSelected = other == tab;
            if (runCommand) TabSelectedCommand?.Execute(tab);
        }
    }
}
