/*
 * Code-behind for a notification settings page whose bindings resolve against the injected
 * NotificationViewModel. Each switch toggle increments the view model's PageLoadCount; until that
 * count reaches SelectedTotal, toggles are only counted. After that, a master or underwriting
 * toggle first cascades its value to its dependent flags. Then the view model saves its settings,
 * and a mapping record for the toggled switch is posted through AgencyClient.
 */
using System;
using Plugin.GoogleAnalytics;
using Plugin.FirebasePushNotification;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        private NotificationViewModel _viewModel;
        public NotificationPage(NotificationViewModel viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("NotificationViewModel");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            // Pages pushed on top of this one show a back button with no text.
            NavigationPage.SetBackButtonTitle(this, "");
            // BindingContext is set before the XAML loads, so bindings find the view model on
            // first evaluation.
            InitializeComponent();
        }
        private async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            Switch toggle = sender as Switch;
            // For example, with SelectedTotal 3, the first three toggles (counts 0–2) skip this
            // block and only raise the counter.
            if (_viewModel.PageLoadCount >= _viewModel.SelectedTotal)
            {
                if (toggle.ClassId == "allnotification")
                {
                    // The view model flag already holds the switch's new state, so it decides
                    // whether the seven flags are set to true or false.
                    if (_viewModel.AllNotificationToggle)
                    {
                        _viewModel.UnderwritingNotifications = _viewModel.ApprovedCases = _viewModel.InJeopardy = _viewModel.PendingItemsNeeded = _viewModel.OtherNotifications = _viewModel.AccountNotification = _viewModel.ComplianceNotification = true;
                    }
                    else
                    {
                        _viewModel.UnderwritingNotifications = _viewModel.ApprovedCases = _viewModel.InJeopardy = _viewModel.PendingItemsNeeded = _viewModel.OtherNotifications = _viewModel.AccountNotification = _viewModel.ComplianceNotification = false;
                    }                
                }
                if (toggle.ClassId == "underwritingnNotifications")
                {
                    if (_viewModel.UnderwritingNotifications)
                    {
                        _viewModel.ApprovedCases = _viewModel.InJeopardy = _viewModel.PendingItemsNeeded = true;
                    }
                    else
                    {
                        _viewModel.ApprovedCases = _viewModel.InJeopardy = _viewModel.PendingItemsNeeded = false;
                    }
                }
                // The record describes only the switch that raised the event: its ClassId and
                // IsToggled value, plus this device's push token and session user.
                NotificatoinMapping objNotification = new NotificatoinMapping()
                {
                    CreatedDate = DateTime.Now,
                    IsActive = toggle.IsToggled,
                    NotificationType = toggle.ClassId,
                    OS = Device.RuntimePlatform,
                    Token = CrossFirebasePushNotification.Current.Token,
                    UserId = SessionManager.Instance.UserId
                };
                _viewModel.InsertUpdateNotificationSettings();
                AgencyClient _client = new AgencyClient(ConfigurationManager.BrokerliteAPI);
                await _client.CreateUpdateNotificationMapping(objNotification);
            }
            // Runs for every toggle, whether or not it was acted on above.
            _viewModel.PageLoadCount++;
        }
        
    }
}
