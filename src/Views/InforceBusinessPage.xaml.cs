/*
 * Shows in-force cases from a shared DashboardViewModel in a carousel and lets chip filters choose
 * which quote lists fill it. The view-model constructor binds the view, builds the carousel
 * template, and listens for "SetInforceFilterMessage" to reset the chips to the view model's
 * default type. Tapping a chip toggles its entry in FilterTypes and its colours, then rebuilds
 * InforceCases from InforceQuotes. Tapping the policy-numbers control opens a page for the case at
 * SelectedPosition.
 */
using Plugin.GoogleAnalytics;
using System;
using System.Collections.Generic;
using System.Linq;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace GARVADEX.BrokerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InforceBusinessPage : ContentView
    {

        DashboardViewModel _viewModel;
        public Color Color { get; set; }
        public Color TextColor { get; set; }
        int itemCount =0;
        public InforceBusinessPage()
        {
            InitializeComponent();
        }

        public InforceBusinessPage(DashboardViewModel viewModel)
        {
            GoogleAnalytics.Current.Tracker.SendView("DashboardViewModel");
            _viewModel = viewModel;
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel.IsLoaded = true;
            InitializeComponent();
            // carousel is a XAML-named element, so this assignment must come after
            // InitializeComponent.
            carousel.ItemTemplate = CreateItemTemplate();
            MessagingCenter.Subscribe<Models.CommandMessage>(this, "SetInforceFilterMessage", (commandMessage) =>
            {
                SetDefault();
            });
            
        }
        /// <summary>
        /// Selects every chip in FilterLayout when the default type is All, otherwise only the chip
        /// whose ClassId equals the default type's name; FilterTypes is added to without being
        /// cleared first.
        /// </summary>
        private void SetDefault()
        {
            foreach (var c in FilterLayout.Children)
            {
                var filter = c as MaterialChip;
                if (filter.ClassId == _viewModel.DefaultInforceType.ToString() || _viewModel.DefaultInforceType == InforceBusinessType.All)
                {
                    _viewModel.FilterTypes.Add(new FilterType() { Filter = filter.ClassId });
                    filter.BackgroundColor = ConfigurationManager.CallToActionBlue;
                    filter.TextColor = Color.White;
                }
                else
                {
                    filter.BackgroundColor = Color.Transparent;
                    filter.TextColor = ConfigurationManager.BackgroundColorDark;
                }
            }
        }
        /// <summary>
        /// The chip's ClassId is the filter key and is compared with InforceBusinessType names.
        /// </summary>
        private void Filter_Tapped(object sender, EventArgs e)
        {
            var chip = sender as MaterialChip;
            var items = _viewModel.FilterTypes.Where(k => k.Filter == chip.ClassId).FirstOrDefault();
            if (items != null)
            {
                // The last selected filter cannot be deselected: with FilterTypes holding only
                // "AllCases", tapping AllCases leaves it selected and blue.
                if (_viewModel.FilterTypes.Count != 1)
                {
                    chip.BackgroundColor = Color.Transparent;
                    chip.TextColor = ConfigurationManager.BackgroundColorDark;
                    _viewModel.FilterTypes.Remove(items);
                }
            }
            else
            {
                _viewModel.FilterTypes.Add(new FilterType() { Filter = chip.ClassId });
                chip.BackgroundColor = ConfigurationManager.CallToActionBlue;
                chip.TextColor = Color.White;
                
            }
            // All takes precedence: the list is rebuilt from AllCases, then UpcomingRenewals is
            // appended after it.
            if(_viewModel.FilterTypes.Where(k=>k.Filter == InforceBusinessType.All.ToString()).Count() > 0)
            {
                _viewModel.InforceCases.Clear();
                _viewModel.ParseModelInforceModel(_viewModel.InforceQuotes.AllCases);
                _viewModel.ParseModelInforceModel(_viewModel.InforceQuotes.UpcomingRenewals);
            }
            else
            {
                if (_viewModel.FilterTypes.Where(k => k.Filter == InforceBusinessType.UpComingRenewals.ToString()).Count() > 0)
                {
                    _viewModel.InforceCases.Clear();
                    _viewModel.ParseModelInforceModel(_viewModel.InforceQuotes.UpcomingRenewals);
                }
                // Each branch clears first, so with both UpComingRenewals and AllCases selected
                // the renewals are parsed and then discarded, leaving only AllCases shown.
                if (_viewModel.FilterTypes.Where(k => k.Filter == InforceBusinessType.AllCases.ToString()).Count() > 0)
                {
                    _viewModel.InforceCases.Clear();
                    _viewModel.ParseModelInforceModel(_viewModel.InforceQuotes.AllCases);
                }
            }
            if(_viewModel.FilterTypes.Count == 0)
            {
                _viewModel.InforceCases.Clear();
            }

        }

        /// <summary>
        /// Selects the tapped chip by style alone: FilterSel on it, FilterLabel on the others.
        /// The chips call Filter_Tapped, which also filters the cases.
        /// </summary>
        private void FilterStyle_Tapped(object sender, EventArgs e)
        {
            MaterialChip itemClicked = ((MaterialChip)sender);
            // The tapped chip's parent must be a StackLayout, or this cast throws.
            var grid = (StackLayout)itemClicked.Parent;
            var children = grid.Children.OfType<MaterialChip>().ToList();
            var notSelItems = children.Where(x => x.ClassId != itemClicked.ClassId).ToList();
            itemClicked.Style = Application.Current.Resources["FilterSel"] as Style;
            foreach (var item in notSelItems)
            {
                item.Style = Application.Current.Resources["FilterLabel"] as Style;
            }
        }

        private void PolicyNumbers_Tapped(object sender, EventArgs e)
        {
            // SelectedPosition must be a valid index into InforceCases, since indexing outside its
            // range throws.
            var index = _viewModel.SelectedPosition;
            var quote = _viewModel.InforceCases[index];
            if(quote != null)
            {
                // Navigation happens only for cases flagged DisplayPolicy; other taps do nothing.
                if (quote.DisplayPolicy)
                {
                    this.Navigation.PushAsync(new PolicyNumbersPage(new PolicyNumbersViewModel() {  QuoteId = quote.Id.ToString() }));
                }
            }

           
        }
    }
}
