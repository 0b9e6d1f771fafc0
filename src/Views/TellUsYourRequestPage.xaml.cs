/*
 * Sets up a request form page and keeps its view model in step with user actions. When constructed
 * with a view model, it binds that model and fills in the title, comment-box visibility,
 * attachment flag and button text, either for a compliance request or from the chosen subtype.
 * Picking an entry from the suggestion list then copies that entry's name and id into the view
 * model and hides the list.
 */
using GARVADEX.BrokerApp.ViewModel;
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TellUsYourRequestPage : ContentPage
    {
        TellUsYourRequestViewModel viewModel;
        /// <summary>
        /// Records a page view with the analytics tracker first. Compliance requests always show
        /// the comment box and use "Submit". Other requests take their title, comment-box and
        /// attachment settings from SubTypeRequestModel.
        /// </summary>
        public TellUsYourRequestPage(TellUsYourRequestViewModel _viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("TellUsYourRequestPage");
            viewModel = _viewModel;

            BindingContext = viewModel;
            InitializeComponent();
            // The factory builds a fresh SearchView wrapped in a ViewCell for each row.
            SuggestionListView.ItemTemplate = new DataTemplate(() => new ViewCell { View = new Template.SearchView() });

            if (viewModel.IsComplianceRequest)
            {
                viewModel.RequestTitle = SessionManager.Instance.FirstName + " " + SessionManager.Instance.LastName + " - " + viewModel.Compliance_Type__c;
                viewModel.DisplayCommentBox = true;
                viewModel.ButtonText = "Submit";
            }
            else
            {
                viewModel.RequestTitle = viewModel.SubTypeRequestModel.SubTypeName;
                viewModel.DisplayCommentBox = viewModel.SubTypeRequestModel.DisplayCommentBox;
                viewModel.AttachmentRequired = viewModel.SubTypeRequestModel.AttachmentRequired;
                if (viewModel.AttachmentRequired)
                {
                    viewModel.ButtonText = "Next";
                }
                else
                {
                    viewModel.ButtonText = "Submit";
                }
                // This is an exact, case-sensitive match. Any other subtype leaves
                // IsProviderSearch as it was.
                if (viewModel.SubTypeRequestModel.AM_Subtype__c == "Provider Search")
                {
                    viewModel.IsProviderSearch = true;
                }
            }
        }
        public TellUsYourRequestPage ()
        {
            // Must run before the item template is set below, since SuggestionListView is only
            // assigned by InitializeComponent.
            InitializeComponent ();
            SuggestionListView.ItemTemplate = new DataTemplate(() => new ViewCell { View = new Template.SearchView() });
        }
        protected override async void OnAppearing()
        {
        }
        /// <summary>
        /// Selections that are null, such as a cleared selection, or that are not SerachResponse
        /// objects are ignored.
        /// </summary>
        private void OnSelection(object sender, SelectedItemChangedEventArgs e)
        {
            var selectedItem = e.SelectedItem as Models.Response.SerachResponse;
            if (selectedItem != null)
            {
                viewModel.SuggestionListVisible = false;
                viewModel.IsSelected = true;
                viewModel.GroupSelected = true;
                viewModel.SearchText = selectedItem.Name;
                viewModel.QuoteId = selectedItem.Id;
                viewModel.QuoteName = selectedItem.Name;
                // When NotOther is false the search box is cleared, but QuoteId and QuoteName keep
                // the picked values.
                if (!selectedItem.NotOther)
                {
                    viewModel.NotSoldQuoted = true;
                    viewModel.SearchText = "";
                }
                if (!viewModel.IsComplianceRequest)
                {
                    // For example, picking "Group A" under subtype "Billing" gives the title
                    // "Group A - Billing". Compliance requests keep the title set in the
                    // constructor.
                    viewModel.RequestTitle = selectedItem.Name + " - " + viewModel.SubTypeRequestModel.SubTypeName;
                }
            }
        }
    }
}
