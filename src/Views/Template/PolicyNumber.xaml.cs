/*
 * A reusable content view whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolicyNumber : ContentView
    {
        public PolicyNumber()
        {
            // Builds the XAML layout; named child elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
