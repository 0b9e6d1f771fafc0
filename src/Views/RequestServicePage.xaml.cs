/*
 * Shows a Xamarin.Forms menu of request types. Each tap handler reads a string from the tap's
 * parameter and pushes the matching request page. Compliance taps open a compliance request form,
 * while account taps open either the "other" page or an account management form.
 */
using System;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestServicePage : ContentPage
    {
        RequestServiceViewModel viewModel;

        public RequestServicePage(RequestServiceViewModel _viewModel)
        {
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("RequestServicePage");
            viewModel = _viewModel;
            // Assigning BindingContext before InitializeComponent means the XAML bindings can
            // resolve against the view model as soon as they are created.
            BindingContext = viewModel;
            InitializeComponent();
        }

        async void ChooseComplianceService(object sender, System.EventArgs e)
        {
            // The event must be a TappedEventArgs whose Parameter is a string, usually the
            // gesture's CommandParameter; anything else makes the cast throw.
            var complianceType = (string)((TappedEventArgs)e).Parameter;

            await Navigation.PushAsync(
                new TellUsYourRequestPage(
                    new TellUsYourRequestViewModel
                    {
                        IsComplianceRequest = true,
                        Compliance_Type__c = complianceType,
                        AttachmentRequired = false
                    }
                ));
        }

        async void ChooseAccountService(object sender, System.EventArgs e)
        {
            var requestType = (string)((TappedEventArgs)e).Parameter;

            // The comparison is exact and case-sensitive. Any other value, including null, falls
            // through to the account management page as its RequestType.
            if (requestType == "other")
            {
                var page = new RequestOtherServicePage();
                await Navigation.PushAsync(page);
            }
            else
            {
                var page = new AccountManagementRequestPage(
                    new AccountManagementViewModel
                    {
                        RequestType = requestType
                    });
                await Navigation.PushAsync(page);
            }

        }


    }
}
