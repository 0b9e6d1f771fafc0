/*
 * Builds a dashboard view in code: a pull-to-refresh list of dashboard items bound to the view
 * model, followed by underwriting-cases and in-force-business sub-views whose visibility is bound
 * to view-model flags, all under a centered busy indicator. The constructor sets the binding
 * context and seed values, builds the layout, then appends the two sub-views after the list. The
 * tap handlers share the view model's RequestSent flag to ignore repeat taps while one navigation
 * runs, clearing it two seconds after finishing or at once on error.
 */
using System;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Service;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Plugin.GoogleAnalytics;
using Microsoft.AppCenter.Crashes;

namespace GARVADEX.BrokerApp.Views
{
    public partial class DashboardViewPage: ContentView
    {
        DashboardViewModel _viewModel;
        /// <summary>
        /// Created in InitializeComponent, so it stays null until that call runs.
        /// </summary>
        StackLayout DashboardMainLayout;

        public DashboardViewPage(DashboardViewModel viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("DashboardViewPage");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, ""); 
            _viewModel.Total = "$";
            // Must run before the sub-views are added below, because it creates
            // DashboardMainLayout; the sub-views end up stacked after the list.
            InitializeComponent();

            UnderwritingCasesPage underwritingCases = new UnderwritingCasesPage(_viewModel);
            underwritingCases.SetBinding(IsVisibleProperty, "ShowUnderwritingCases");
            DashboardMainLayout.Children.Add(underwritingCases);

            // Set before InforceBusinessPage is built with this same view model.
            _viewModel.DefaultInforceType = InforceBusinessType.All;
            InforceBusinessPage inforceBusiness = new InforceBusinessPage(_viewModel);
            inforceBusiness.SetBinding(IsVisibleProperty, "ShowInforceBusiness");
            DashboardMainLayout.Children.Add(inforceBusiness);

            // Shows the centered busy indicator, since both its IsRunning and IsVisible are bound
            // to IsBusy.
            _viewModel.IsBusy = true;
        }

        /// <summary>
        /// Item cells come from DashboardItemTemplateLoader. The busy indicator is scaled 2 on iOS,
        /// 0.5 on Android and 0 elsewhere, which collapses it on other platforms.
        /// </summary>
        void InitializeComponent()
        {
            BackgroundColor = (Color)Application.Current.Resources["PageBackgroundColor"];
            HorizontalOptions = LayoutOptions.FillAndExpand;

            AbsoluteLayout pageLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            DashboardMainLayout = new StackLayout
            {
                StyleId = "DashboardMainLayout",
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["PageBackgroundColor"]
            };
            AbsoluteLayout.SetLayoutBounds(DashboardMainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(DashboardMainLayout, AbsoluteLayoutFlags.All);

            ListView dashboardList = new ListView();
            dashboardList.SetBinding(ListView.ItemsSourceProperty, "DashboardItems");
            dashboardList.IsPullToRefreshEnabled = true;
            dashboardList.HasUnevenRows = true;
            dashboardList.BackgroundColor = Color.Transparent;
            dashboardList.VerticalOptions = LayoutOptions.FillAndExpand;
            dashboardList.SeparatorVisibility = SeparatorVisibility.None;
            dashboardList.SetBinding(ListView.RefreshCommandProperty, "RefreshDashboardCommand");
            dashboardList.SetBinding(IsVisibleProperty, "ShowDashboard");
            dashboardList.SetBinding(ListView.IsRefreshingProperty, "IsDashboardRefreshing");
            dashboardList.SelectionMode = ListViewSelectionMode.None;

            DataTemplate itemTemplate = new DataTemplate();
            DashboardItemTemplateLoader templateLoader = new DashboardItemTemplateLoader
            {
                parentValues = new object[] { itemTemplate, dashboardList, DashboardMainLayout, pageLayout, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            dashboardList.ItemTemplate = itemTemplate;

            DashboardMainLayout.Children.Add(dashboardList);
            pageLayout.Children.Add(DashboardMainLayout);

            ActivityIndicator busyIndicator = new ActivityIndicator
            {
                Color = Color.FromRgb(0, 82, 155)
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0.5, 0.25, 0.25));
            AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.All);
            busyIndicator.Scale = Device.RuntimePlatform == Device.iOS ? 2.0
                : Device.RuntimePlatform == Device.Android ? 0.5
                : 0d;
            pageLayout.Children.Add(busyIndicator);

            Content = pageLayout;
        }

        async void ShowUnderwritingCases_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The check and set together drop taps that arrive while a request is in flight.
                // The 2000 ms delay keeps that guard up after navigation completes.
                if (!_viewModel.RequestSent)
                {
                    _viewModel.RequestSent = true;
                    // Assumes a TappedEventArgs with a string parameter. Anything else throws,
                    // which the catch below handles.
                    string filterText = (string)((TappedEventArgs)e).Parameter;
                    await _viewModel.GotoUnderwritingCases(filterText);
                    await LoggerService.EventLog(BrokerLogEvent.UnderwriterCases);
                    await Task.Delay(2000);
                    _viewModel.RequestSent = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                _viewModel.IsBusy = false;
                _viewModel.RequestSent = false;
            }
        }

        async void ShowInforceCases_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!_viewModel.RequestSent)
                {
                    _viewModel.RequestSent = true;
                    string filterData = (string)((TappedEventArgs)e).Parameter;
                    await _viewModel.GoToInforceBusiness(filterData);
                    await LoggerService.EventLog(BrokerLogEvent.InforcePolicies);
                    await Task.Delay(2000);
                    _viewModel.RequestSent = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                _viewModel.IsBusy = false;
                _viewModel.RequestSent = false;
            }
        }

        async void ServiceRequest_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!_viewModel.RequestSent)
                {
                    _viewModel.RequestSent = true;

                    TappedEventArgs tapEvents = (TappedEventArgs)e;
                    string filterBy = (string)tapEvents.Parameter;

                    SessionManager manager = SessionManager.Instance;
                    // Eligibility is fetched again on every tap and stored in the session. If the
                    // broker is not eligible, the tap only waits and then resets the flag.
                    manager.IsEligibleBroker = await _viewModel.EligibleBroker();
                    if (SessionManager.Instance.IsEligibleBroker)
                    {
                        ServiceRequestViewModel _serviceRequestPageViewModelInstance = new ServiceRequestViewModel()
                        {
                            FilterBy = filterBy
                        };
                        await Navigation.PushAsync(new ServiceRequestsPage(_serviceRequestPageViewModelInstance));
                    }
                    await Task.Delay(2000);
                    _viewModel.RequestSent = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Resetting the flag lets later taps through.
                _viewModel.RequestSent = false;
            }
        }

        sealed partial class DashboardItemTemplateLoader
        {
            /// <summary>
            /// Holds, in order: the item template, list, main layout, page layout and this page.
            /// </summary>
            internal object[] parentValues;
            internal DashboardViewPage root;
        }
    }
}
