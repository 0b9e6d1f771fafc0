using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using PCLAppConfig;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace GARVADEX.BrokerApp
{
    public partial class App : Application
    {
        /// <summary>
        /// Id of the signed-in user, set when the login is stored.
        /// </summary>
        public static int UserId { get; set; }

        /// <summary>
        /// Screen height in device units, set by the platform before the app starts.
        /// </summary>
        public static int ScreenHeight { get; set; }

        public App()
        {
            if (ConfigurationManager.AppSettings.Count == 0)
            {
                ConfigurationManager.Initialise(typeof(App).Assembly.GetManifestResourceStream("GARVADEX.BrokerApp.App.config"));
            }
            InitializeComponent();
            MainPage = new NavigationPage(new LoginView(new LoginViewModel()));
        }
    }
}
