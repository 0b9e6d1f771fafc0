/*
 * Each time the page appears it has the view model load policy numbers, then rebuilds its layout
 * with one PolicyNumber template bound to each plan item, raising IsBusy meanwhile.
 */
using System;
using Plugin.GoogleAnalytics;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views {
	[XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class PolicyNumbersPage : ContentPage {
		PolicyNumbersViewModel _viewModel;
		public PolicyNumbersPage( PolicyNumbersViewModel viewModel ) {
			GoogleAnalytics.Current.Tracker.SendView( nameof( PolicyNumbersViewModel ) );
			_viewModel = viewModel;
			BindingContext = _viewModel;
			InitializeComponent();
		}

		protected override async void OnAppearing() {
			base.OnAppearing();
			_viewModel.IsBusy = true;
			await _viewModel.GetPolicyNumbers();
			// Clearing first stops repeated appearances from stacking duplicate entries.
			contenLayout.Children.Clear();
			// Items are added in the order Plan gives them.
			foreach( var item in _viewModel.Plan ) {
				Template.PolicyNumber policy = new Template.PolicyNumber {
					BindingContext = item
				};
				contenLayout.Children.Add( policy );
			}
			_viewModel.IsBusy = false;
		}
	}
}
