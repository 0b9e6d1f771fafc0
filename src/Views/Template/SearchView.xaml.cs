/*
 * ContentView whose content comes entirely from its build-time-compiled XAML; the code adds no
 * behavior.
 */
using Xamarin.Forms;


using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using XF.Material.Forms.UI;
using XF.Material.Forms.UI.Dialogs;

namespace GARVADEX.BrokerApp.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ContentView
    {
        public SearchView()
        {
            // Builds the elements declared in the paired XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
