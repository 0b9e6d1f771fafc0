/*
 * Handles a tap by taking the tapped sub-type request item, wrapping it in a new view model and
 * pushing a request page for it onto the main page's navigation stack.
 */
using System;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubTypeRequest : ContentView
    {
        public SubTypeRequest()
        {
            InitializeComponent();
        }
        private async void ChooseService(object sender, EventArgs e)
        {
            // The full name is needed because this view class shares the schema type's name; the
            // cast requires the tap's parameter to hold that schema item.
            var item = (GARVADEX.BrokerApp.Configuration.Schema.SubTypeRequest)((TappedEventArgs)e).Parameter;
            var viewModel = new TellUsYourRequestViewModel
            {
                SubTypeRequestModel = item
            };
            await Application.Current.MainPage.Navigation.PushAsync(new TellUsYourRequestPage(viewModel));
        }
    }
}
