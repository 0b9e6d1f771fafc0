/*
 * Shows a list of enrolled employees bound to a supplied view model, and records a screen view
 * when built. Each time the page appears, it fetches the members, numbers them from 1, and adds
 * each one both to the view model's collection and as a card in the layout. Tapping an element
 * toggles the visibility of its siblings tagged as detail sections.
 */
using System;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Views.Template;
using Plugin.GoogleAnalytics;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnrolledEmployeesPage : ContentPage
    {
		private EnrolledEmployeeViewModel _viewModel;

		public EnrolledEmployeesPage(EnrolledEmployeeViewModel viewModel)
		{
			GoogleAnalytics.Current.Tracker.SendView("EnrolledEmployeesPage");
			this._viewModel = viewModel;
            Title = "Enrolled Employees";
			// The binding context is set before InitializeComponent, so XAML bindings resolve
			// against this view model from the start.
			BindingContext = _viewModel;

			InitializeComponent();
		}

		/// <summary>
		/// OnAppearing runs on every return to this page, so the cards of the last visit are
		/// cleared before the list is added again.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			_viewModel.IsBusy = true;
			var results = await _viewModel.GetEnrolledEmployees();
			// With null or empty results, the earlier list and cards are kept, but the label and
			// busy flags are still updated.
			if (results != null)
			{
				if (results.Members != null && results.Members.Count > 0)
				{
					_viewModel.EnrolledEmployees.Clear();
					EnrolledEmployeeLayout.Children.Clear();
					int index = 0;
					foreach (EnrolledEmployeesModel employee in results.Members)
					{
                        // Index rises before it is assigned, so the first employee gets 1 and the
                        // third gets 3.
                        index++;
						employee.Index = index;
                        _viewModel.EnrolledEmployees.Add(employee);

						var node = new GARVADEX.BrokerApp.Views.Template.EnrolledEmployees(employee);
						EnrolledEmployeeLayout.Children.Add(node);
					}
					// The text uses the server's EmployeeCount rather than Members.Count, so 12
					// becomes "12 Employees".
					_viewModel.EnrolledEmployeesCount = results.EmployeeCount + " Employees";
				}
			}
			_viewModel.ShowLable = true;
            _viewModel.IsBusy = false;
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            // The tapped element must sit directly in a StackLayout, and each sibling whose
            // ClassId is detailSection is flipped.
            foreach (var node in ((StackLayout) ((Element) sender).Parent).Children)
            {
                if (((Element) node).ClassId == "detailSection")
                {
                    node.IsVisible = !node.IsVisible;
                }
            }
        }

        void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        void ListView_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
        }
    }
}
