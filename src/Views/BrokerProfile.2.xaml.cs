using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    public partial class BrokerProfile : ContentPage
    {
        public BrokerProfile()
        {
            // Builds the controls declared in the page's XAML; nothing else is set up here.
            InitializeComponent();          
          
        }

    }
}
