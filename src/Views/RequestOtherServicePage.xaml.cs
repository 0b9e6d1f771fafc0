/*
 * Page that logs a Google Analytics view when it is built and opens a preset email support page
 * when tapped.
 */
namespace GARVADEX.BrokerApp.Views
{
    using System;
    using Plugin.GoogleAnalytics;
    using GARVADEX.BrokerApp.ViewModel;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestOtherServicePage : ContentPage
    {
        public RequestOtherServicePage()
        {
            // Sent before InitializeComponent, so the view is logged even if loading the XAML
            // fails.
            GoogleAnalytics.Current.Tracker.SendView("RequestOtherServicePage");
            InitializeComponent();
        }

        async void SendEmail_Tapped(object sender, EventArgs e)
        {
            var query = (string)((TappedEventArgs)e).Parameter;
            // Pushes onto this page's navigation stack, so going back returns here.
            await Navigation.PushAsync(new EmailSupportPage(new EmailSupportViewModel()
            {
                FromServiceRequest = false,
                Subject = "CalvaTix Service Request"
            }));
        }
    }
}
