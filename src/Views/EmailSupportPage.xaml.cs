/*
 * Shows the email support screen: it logs a screen view with Google Analytics, binds to the given
 * view model and, when that model holds a request, prefills the subject.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailSupportPage : ContentPage
    {
        ViewModel.EmailSupportViewModel viewModel;

        public EmailSupportPage(ViewModel.EmailSupportViewModel _viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("EmailSupportPage");
            viewModel = _viewModel;
            BindingContext = viewModel;

            if (viewModel.Request != null)
            {
                // The subject is the case number, a fixed app label and the session user's first
                // and last names, separated by spaces.
                viewModel.Subject = string.Format("{0} {1} {2} {3}", viewModel.Request.CaseNumber, "Fabrikam Mobile", Configuration.SessionManager.Instance.FirstName, Configuration.SessionManager.Instance.LastName);
            }
			

            InitializeComponent();
        }
    }
}
