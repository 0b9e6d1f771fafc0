using System;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using Rg.Plugins.Popup.Extensions;
using XF.Material.Forms.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    public partial class InforceBusinessPage : ContentView
    {
        public Color Color { get; set; }
        public Color TextColor { get; set; }
        int itemCount =0;
        public InforceBusinessPage()
        {
            InitializeComponent();
        }

        private void Filter_Tapped(object sender, EventArgs e)
        {
            MaterialChip itemClicked = ((MaterialChip)sender);
            // The chip's parent must be a StackLayout, or this cast throws.
            var grid = (StackLayout)itemClicked.Parent;
            var children = grid.Children.OfType<MaterialChip>().ToList();
            // Chips are matched by ClassId, so each chip needs its own; a chip sharing the tapped
            // one's ClassId keeps its current style.
            var notSelItems = children.Where(x => x.ClassId != itemClicked.ClassId).ToList();
            // Both style keys must exist in the application resources, or the lookup throws.
            itemClicked.Style = Application.Current.Resources["FilterSel"] as Style;
            foreach (var item in notSelItems)
            {
                item.Style = Application.Current.Resources["FilterLabel"] as Style;
            }
        }
    }
}
