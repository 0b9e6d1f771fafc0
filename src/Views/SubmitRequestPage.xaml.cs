/*
 * Code-behind for a Xamarin.Forms page that logs a Google Analytics page view when built and binds
 * its XAML to the supplied view model.
 */
using Plugin.GoogleAnalytics;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitRequestPage : ContentPage
    {
        private SubmitRequestViewModel viewModel;
        public SubmitRequestPage (SubmitRequestViewModel _viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("SubmitRequestPage");
            viewModel = _viewModel;
            // Set before InitializeComponent, so the elements built from XAML inherit this context
            // as they are created.
            BindingContext = _viewModel;

            InitializeComponent();
        }
    }
}
