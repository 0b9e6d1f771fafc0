/*
 * Shows service request cases and narrows them with filter chips. After the view model's cases
 * load, ApplyFilter records the chosen filters in viewModel.FilterTypes through ActivateFilter and
 * recolours the chips. FilterCases and FilterByType then rebuild ServiceRequests from
 * ServiceRequestsCopy by case status. While the page is visible, "SetLoader" and "MoveBack"
 * messages toggle the busy flag and pop the page, and these subscriptions are removed when it
 * disappears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ServiceRequestsPage : ContentPage
	{
		ServiceRequestViewModel viewModel;
		public ServiceRequestsPage(ServiceRequestViewModel _viewModel)
		{

			Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView("ServiceRequestsPage");
			viewModel = _viewModel;
			// The binding context is set before InitializeComponent, so bindings created from the
			// XAML resolve against the view model straight away.
			BindingContext = viewModel;
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			viewModel.IsBusy = true;
            await viewModel.GetAllCases();
			// The list is reloaded and refiltered with viewModel.FilterBy each time the page
			// appears.
			ApplyFilter(viewModel.FilterBy);
			viewModel.IsBusy = false;
			viewModel.HasLoaded = true;


			// Subscribing happens only after the load finishes, so messages sent during loading
			// are not received. Subscriptions made here are removed in OnDisappearing, so repeated
			// appearances do not stack handlers.
			MessagingCenter.Subscribe<CommandMessage>(this, "SetLoader", (commandMessage) =>
			{
				// Any message other than exactly "true" clears the busy flag.
				if (commandMessage.Message == "true")
				{
					viewModel.IsBusy = true;
				}
				else
				{
					viewModel.IsBusy = false;
				}
			}, null);

			MessagingCenter.Subscribe<CommandMessage>(this, "MoveBack", (commandMessage) =>
			{
				Navigation.PopAsync();
			}, null);

		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<CommandMessage>(this, "SetLoader");
			MessagingCenter.Unsubscribe<CommandMessage>(this, "MoveBack");
		}

		void Filter_Tapped(object sender, EventArgs e)
		{

			// ClassId holds the filter name. A sender that is not a MaterialChip gives null here
			// and throws.
			var filter = (sender as XF.Material.Forms.UI.MaterialChip).ClassId;
			

			ApplyFilter(filter);
		}

		/// <summary>
		/// Tapping "All" when it is already selected leaves the chips unchanged and only reapplies
		/// the filter. Otherwise every chip is reset and then turned on, except "Incomplete", which
		/// is turned on only if it was already selected. Another chip tapped while "All" is
		/// selected becomes the only one selected.
		/// </summary>
		void ApplyFilter(string filter)
        {
            var allFilter = false;
			if (filter == "All")
			{
				allFilter = true;
				// Chips are rebuilt only when "All" is not already selected.
				if (viewModel.FilterTypes.Where(k => k.Filter == filter).FirstOrDefault() == null)
				{
					// Incomplete's state is read before Clear erases it.
					var incompleteSelected = viewModel.FilterTypes.Where(k => k.Filter == "Incomplete").FirstOrDefault() != null;
					viewModel.FilterTypes.Clear();
					foreach (View child in FilterLayout.Children)
					{
						var button = child as XF.Material.Forms.UI.MaterialChip;
						button.BackgroundColor = Color.Transparent;
						button.TextColor = ConfigurationManager.BackgroundColorDark;
					}

					foreach (View child in FilterLayout.Children)
					{
						var button = child as XF.Material.Forms.UI.MaterialChip;

						if (button.ClassId != "Incomplete")
						{
							// FilterTypes is empty after Clear, so each call adds its filter and
							// turns the chip on.
							ActivateFilter(button, button.ClassId);
						}

						if (button.ClassId == "Incomplete")
						{
							if (incompleteSelected)
								ActivateFilter(button, button.ClassId);
						}
					}
				}
			}
			else
			{
				// While "All" is selected, the selection is cleared first, so the tapped chip is
				// turned on and every other chip is turned off.
				var allSelected = viewModel.FilterTypes.Where(k => k.Filter == "All").FirstOrDefault() != null;
				if (allSelected)
					viewModel.FilterTypes.Clear();
				foreach (View child in FilterLayout.Children)
				{
					var button = child as XF.Material.Forms.UI.MaterialChip;
					if (button.ClassId == filter)
					{
						ActivateFilter(button, filter);
					}
					else if (allSelected)
					{
						button.BackgroundColor = Color.Transparent;
						button.TextColor = ConfigurationManager.BackgroundColorDark;
					}
				}
			}

			viewModel.ServiceRequests.Clear();
            // With allFilter true, the result is Active plus Closed cases whatever is selected.
            // For example, with All and Incomplete both on, incomplete cases are still left out.
            var cases = FilterCases(allFilter);
			viewModel.ServiceRequests = new System.Collections.ObjectModel.ObservableCollection<Case>(cases);

			viewModel.NoCase = false;
			if (cases.Count == 0)
				viewModel.NoCase = true;
		}

		List<Case> FilterByType(string[] FilterBy)
        {
			List<Case> FilteredServiceRequests = new List<Case>();
			// Status is lowercased and trimmed before matching, so " Closed " matches "closed".
			// The filter arrays must therefore hold lowercase, trimmed values.
			foreach(var serviceRequest in viewModel.ServiceRequestsCopy.Where(k => FilterBy.Contains(k.Status.ToLower().Trim())).ToList())
            {
				FilteredServiceRequests.Add(serviceRequest);
            }

			return FilteredServiceRequests;
        }

		List<Case> FilterCases(bool allFilter)
        {
			var filteredCases = new List<Case>();

			if (allFilter)
			{
				// Active cases come first and closed cases follow. A status listed in both arrays
				// yields the case twice.
				filteredCases = filteredCases.Concat(FilterByType(ConfigurationManager.ActiveFilter)).ToList();
				filteredCases = filteredCases.Concat(FilterByType(ConfigurationManager.ClosedFilter)).ToList();
			}
			else
			{


				// Groups are appended in the order the filters were selected.
				foreach (var filter in viewModel.FilterTypes)
				{
					if (filter.Filter == "Active")
						filteredCases = filteredCases.Concat(FilterByType(ConfigurationManager.ActiveFilter)).ToList();

					if (filter.Filter == "Closed")
						filteredCases = filteredCases.Concat(FilterByType(ConfigurationManager.ClosedFilter)).ToList();

					if (filter.Filter == "Incomplete")
						filteredCases = filteredCases.Concat(FilterByType(ConfigurationManager.IncompleteFilter)).ToList();
				}


			}

			return filteredCases;
        }

		void ActivateFilter(XF.Material.Forms.UI.MaterialChip chip, string filter)
		{

			var filterType = viewModel.FilterTypes.Where(k => k.Filter == filter).FirstOrDefault();
			if (filterType != null)
			{
				// Removing the selected filter is refused while it is the only entry, so at least
				// one filter always stays on.
				if (viewModel.FilterTypes.Count != 1)
				{
					chip.BackgroundColor = Color.Transparent;
					chip.TextColor = ConfigurationManager.BackgroundColorDark;
					viewModel.FilterTypes.Remove(filterType);

				}

			}
			else
			{
				viewModel.FilterTypes.Add(new FilterType { Filter = filter });
				chip.BackgroundColor = ConfigurationManager.CallToActionBlue;
				chip.TextColor = Color.White;
			}
		}
	}
}
