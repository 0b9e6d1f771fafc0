/*
 * Builds a page bound to the given view model and fills its layout with one template view for each
 * configured sub-request whose subtype matches the view model's request type, showing a separator
 * after every entry except the last.
 */
using System;
using System.Linq;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Template;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountManagementRequestPage : ContentPage
	{
		AccountManagementViewModel viewModel;
		public AccountManagementRequestPage(AccountManagementViewModel _viewModel)
		{
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("AccountManagementRequestPage");
            viewModel = _viewModel;
            BindingContext = _viewModel;
			// GetSubRequests runs after this call because it adds children to SubTypeLayout, which
			// comes from the page's XAML.
			InitializeComponent ();
            GetSubRequests();
        }

        private void GetSubRequests()
        {
            var item = ConfigurationDatabase.Instance.GetSubTypeRequest().Where(k => k.AM_Subtype__c == viewModel.RequestType);
            int counter = 0;
            int size = item.Count();
            foreach (var subitem in item)
            {
                counter = counter + 1;
                // With three matches, counter goes 1, 2, 3, so only the first two entries get a
                // separator.
                if (counter != size)
                {
                    subitem.ShowSaperator = true;
                }
                // Each view is bound to its own sub-request item, so the template shows that
                // item's data and its separator flag.
                Template.SubTypeRequest subTypeRequest = new Template.SubTypeRequest();
                subTypeRequest.BindingContext = subitem;
                SubTypeLayout.Children.Add(subTypeRequest);
            }
            
        }
    }
}
