/*
 * Code behind the underwriting cases page, which shares the dashboard's view model. Tapping a
 * filter chip colours the matching chip and asks the view model to filter. The same colouring runs
 * when SetUnderwritingFilterMessage arrives with a filter. Moving the carousel onto a new case
 * clears its new flag and broadcasts UpdateNotificationStatusMessage. Each case card's buttons
 * read their QuoteModel from their binding context and push the pending items, enrolled employees
 * or e-mail page.
 */
using System;
using System.Linq;
using CarouselView.FormsPlugin.Abstractions;
using GARVADEX.BrokerApp.Control;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Configuration;
using Xamarin.Forms;
using XF.Material.Forms.UI;

namespace GARVADEX.BrokerApp.Views
{
    /// <summary>
    /// The broker's underwriting cases: the filter chips and a carousel of case cards.
    /// </summary>
    public partial class UnderwritingCasesPage
    {
        /// <summary>
        /// Also the BindingContext, so the page's bindings and these handlers work on the same
        /// instance.
        /// </summary>
        readonly DashboardViewModel _viewModel;
        StackLayout FilterLayout;
        CarouselViewControl carousel;

        public UnderwritingCasesPage(DashboardViewModel viewModel)
        {
            _viewModel = viewModel;
            BindingContext = _viewModel;
            InitializeComponent();
            // The chip of the filter that the cases were opened with is the selected one.
            MessagingCenter.Subscribe<CommandMessage>(this, "SetUnderwritingFilterMessage", (commandMessage) => SelectChip(commandMessage.Message));
        }

        void Filter_Tapped(object sender, EventArgs e)
        {
            // The filter is the tapped recognizer's CommandParameter; a parameter that is not a
            // string makes the cast throw.
            var filter = (string)((TappedEventArgs)e).Parameter;
            SelectChip(filter);
            _viewModel.FilterUnderwritingCases(filter);
        }

        /// <summary>
        /// A chip counts as selected when any of its tap recognizers carries exactly this filter.
        /// Every other chip is reset, so choosing a filter also clears the previous one. Only
        /// MaterialChip children are checked, and the comparison is case-sensitive, so "approved"
        /// does not match "Approved".
        /// </summary>
        void SelectChip(string filter)
        {
            foreach (var chip in FilterLayout.Children.OfType<MaterialChip>())
            {
                var selected = chip.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => (string)t.CommandParameter == filter);
                chip.BackgroundColor = selected ? ConfigurationManager.CallToActionBlue : Color.Transparent;
                chip.TextColor = selected ? Color.White : ConfigurationManager.BackgroundColorDark;
            }
        }

        /// <summary>
        /// A new case that comes into view is marked as seen. The inforce carousel shares the
        /// position, so a case is marked only while the underwriting cases are shown.
        /// </summary>
        void Carousel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            // Gives null for a position outside the collection, so such a position does nothing.
            var quote = _viewModel.UnderwritingCaseCollection.ElementAtOrDefault(e.NewValue);
            if (_viewModel.ShowUnderwritingCases && quote != null && quote.IsNewCase == true)
            {
                // Cleared before the message goes out, so showing the same case again sends
                // nothing.
                quote.IsNewCase = false;
                MessagingCenter.Send(new CommandMessage("", quote), "UpdateNotificationStatusMessage");
            }
        }

        async void PendingItems_Clicked(object sender, EventArgs e)
        {
            // The button's BindingContext is its card's item, which must be a QuoteModel or the
            // cast throws.
            var quote = (QuoteModel)((Button)sender).BindingContext;
            await Navigation.PushAsync(new PendingItemsPage(new PendingItemsViewModel { SelectedQuoteModel = quote }));
        }

        async void EnrolledEmployees_Clicked(object sender, EventArgs e)
        {
            var quote = (QuoteModel)((Button)sender).BindingContext;
            // The quote id is passed to the view model as a string.
            await Navigation.PushAsync(new EnrolledEmployeesPage(new EnrolledEmployeeViewModel { QuoteId = quote.Id.ToString() }));
        }

        async void EmailUnderwriter_Clicked(object sender, EventArgs e)
        {
            var quote = (QuoteModel)((Button)sender).BindingContext;
            await Navigation.PushAsync(new SendEmailView(quote));
        }

        /// <summary>
        /// The card of an underwriting case, with what the case offers: its pending items, its
        /// enrolled employees and an e-mail to its underwriter.
        /// </summary>
        sealed class CaseItemTemplate
        {
            internal object[] parentValues;
            /// <summary>
            /// Supplies the click handlers for the card's buttons, so it must be set before
            /// LoadDataTemplate runs.
            /// </summary>
            internal UnderwritingCasesPage root;

            public object LoadDataTemplate()
            {
                var details = new StackLayout { Spacing = 8 };
                // Only NameLable gets the larger font, so the case name heads the card.
                foreach (var path in new[] { "NameLable", "UnderwritingStatus", "CarrierLable", "EffectiveDateLable", "UnderWriterName" })
                {
                    var label = new Label { FontSize = path == "NameLable" ? 20 : 16, TextColor = (Color)Application.Current.Resources["HeadingBlack"] };
                    label.SetBinding(Label.TextProperty, path);
                    details.Children.Add(label);
                }
                // The pending items button takes its text from PICountButtonLable and shows only
                // when HasPendingItems is true. The e-mail button below has fixed text and is
                // always visible.
                details.Children.Add(CaseButton("PICountButtonLable", "HasPendingItems", root.PendingItems_Clicked));
                details.Children.Add(CaseButton(null, "HasEnrolledEmployees", root.EnrolledEmployees_Clicked, "Enrolled Employees"));
                details.Children.Add(CaseButton(null, null, root.EmailUnderwriter_Clicked, "Email Underwriter"));
                return new Grid
                {
                    Padding = new Thickness(10),
                    Children = { new RoundedContentView { CornerRadius = 32f, HasShadow = false, BackgroundColor = Color.White, Padding = 15, Content = details } }
                };
            }

            /// <summary>
            /// A null textPath keeps the fixed text and a null visiblePath leaves the button
            /// visible. When both text and textPath are given, the binding supplies the shown text.
            /// </summary>
            static Button CaseButton(string textPath, string visiblePath, EventHandler clicked, string text = null)
            {
                var button = new Button { Text = text, CornerRadius = 22, BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"], TextColor = Color.White };
                if (textPath != null)
                {
                    button.SetBinding(Button.TextProperty, textPath);
                }
                if (visiblePath != null)
                {
                    button.SetBinding(IsVisibleProperty, visiblePath);
                }
                button.Clicked += clicked;
                return button;
            }
        }
    }
}
