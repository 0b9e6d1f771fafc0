/*
 * Builds a page for writing an email about a quote to its underwriter. The locked To field is
 * filled from the quote, while the subject and body editors bind to a
 * SendPendingItemEmailViewModel that is the page's binding context. A back image and a Send button
 * are wired to commands by name. The page handles the "BackEvent" and "SendEmailEvent"
 * MessagingCenter messages only while it is visible: it subscribes when it appears and
 * unsubscribes when it disappears. Sending checks for a body, asks the view model to send to the
 * quote's underwriter address, and reports the outcome in an alert.
 */
using System;
using System.Threading.Tasks;
using Plugin.GoogleAnalytics;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views.Components;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views
{
    public class SendEmailView : ContentPage
    {
        readonly SendPendingItemEmailViewModel _viewModel;
        Button SendEmailButton;
        QuoteModel quoteModel;

        public string UnderWritingCaseTitle = string.Empty;

        /// <summary>
        /// The quote must not be null, because its Name is read here and its Name and
        /// UnderWriterEmail are read again while the layout is built.
        /// </summary>
        public SendEmailView(QuoteModel _quoteModel)
        {
            GoogleAnalytics.Current.Tracker.SendView(nameof(SendEmailView));
            quoteModel = _quoteModel;
            _viewModel = new SendPendingItemEmailViewModel();
            UnderWritingCaseTitle = quoteModel.Name;
            Title = "Email Underwriter";
            BindingContext = _viewModel;
            InitializeComponents();
        }

        private void InitializeComponents()
        {
            BackgroundColor = ConfigurationManager.BackgroundColor;

            var backButton = new Image
            {
                Source = ConfigurationManager.BackButton,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            var btnBackTapGestureRecognizer = new TapGestureRecognizer();
            // The binding resolves by name against the view model, so a property called exactly
            // "backCommand" must exist there. If it does not, Xamarin.Forms fails silently and the
            // tap does nothing.
            btnBackTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "backCommand");
            backButton.GestureRecognizers.Add(btnBackTapGestureRecognizer);

            SendEmailButton = new BrokerButton("Send", "SendEmailCommand")
            {
                BackgroundColor = ConfigurationManager.PrimaryColor,
                CornerRadius = 22,
                TextColor = Color.White
            };
            var footerFrame = new Frame
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = {  SendEmailButton }
                        }
                    }
                },
                HasShadow = false,
                Padding = new Thickness(15, 10, 15, 10),
                CornerRadius = 0,
                BackgroundColor = Color.Transparent
            };
            var mainStackLayout = new StackLayout
            {

                Padding = new Thickness(30, 5, 30, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10
            };

            // This field is display only. SendEmailEvent passes quoteModel.UnderWriterEmail
            // directly and does not read this entry's text.
            MaterialEntry toEntry = new MaterialEntry("To") { BackgroundColor = Color.Transparent, Text = quoteModel.UnderWriterEmail, IsEnabled = false };
            MaterialEntry subjectEntry = new MaterialEntry("Subject") { BackgroundColor = Color.Transparent };
            // The subject is preset to the quote name before binding, so the entry opens with it.
            // Entry.Text binds two-way by default, so any edits are written back to Subject.
            _viewModel.Subject = quoteModel.Name;
            subjectEntry.SetBinding(Entry.TextProperty, nameof(_viewModel.Subject), BindingMode.Default, null, null);

            _viewModel.Subject = quoteModel.Name;
            subjectEntry.SetBinding(Entry.TextProperty, nameof(_viewModel.Subject), BindingMode.Default, null, null);


            Editor mailBodyEditor = new Editor
            {
                Placeholder = "Enter content for the email.",
                HeightRequest = 450,
                Margin = new Thickness(30, 0, 0, 0),
                TextColor = Color.Gray,
                PlaceholderColor = Color.Gray,
                BackgroundColor = Color.Transparent,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : (Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null)
            };

            // Editor.Text is also two-way by default, so typed text reaches MailBody, and that is
            // the value SendEmailEvent checks and sends.
            mailBodyEditor.SetBinding(Editor.TextProperty, nameof(_viewModel.MailBody), BindingMode.Default, null, null);

            mainStackLayout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(0),
                WidthRequest = Application.Current.MainPage.Width - 100,
                Children = { toEntry, subjectEntry }
            });

            var footerViewContainer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                Children = { footerFrame }
            };
            // Both layers get proportional bounds that cover the whole AbsoluteLayout. The footer
            // is added after the container, so it is drawn on top of the form.
            AbsoluteLayout.SetLayoutBounds(footerViewContainer, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(footerViewContainer, AbsoluteLayoutFlags.All);

            var container = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = { mainStackLayout, new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(0),
                        HeightRequest = 450,
                        BackgroundColor = Color.FromHex("#dbdde0"),
                        WidthRequest = Application.Current.MainPage.Width,
                        Children = { mailBodyEditor }
                    }
                }
            };
            AbsoluteLayout.SetLayoutBounds(container, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(container, AbsoluteLayoutFlags.All);



            var absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Children = {
                    container,
                    footerViewContainer
                }
            };

            // The stack holding every layer is handed to ComponentHelper.AddLoadingIndicator, and
            // the result becomes the page content.
            Content = ComponentHelper.AddLoadingIndicator(new StackLayout
            {
                Children =
                {
                    absoluteLayout
                }
            });

        }

        /// <summary>
        /// Both subscriptions are keyed to this page instance. OnDisappearing removes them, so they
        /// are recreated on every appearance rather than piling up.
        /// </summary>
        protected override async void OnAppearing()
        {
            MessagingCenter.Subscribe<CommandMessage>(this, "BackEvent", async (commandMessage) =>
            {
                await BackEvent();
            });
            MessagingCenter.Subscribe<CommandMessage>(this, ("SendEmailEvent"), async (commandMessage) =>
            {
                await SendEmailEvent();
            });
        }

        protected override void OnDisappearing()
        {

            base.OnDisappearing();
            // Once the page is hidden it stops reacting to these shared message names, which other
            // pages may also send.
            MessagingCenter.Unsubscribe<CommandMessage>(this, ("BackEvent"));
            MessagingCenter.Unsubscribe<CommandMessage>(this, ("SendEmailEvent"));
        }
        private async Task BackEvent()
        {
            try
            {
                // The busy flag is cleared before the modal is popped. A navigation exception is
                // caught and ignored, which leaves the page where it is.
                _viewModel.IsBusy = false;
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception)
            {


            }
        }

        private async Task SendEmailEvent()
        {

            // Only null or "" is rejected, so a body of spaces alone passes and is sent.
            if (string.IsNullOrEmpty(_viewModel.MailBody))
            {
                await DisplayAlert("", "Please enter content for the email.", "Ok");
            }
            else
            {
                // The success alert and the navigation run only after the mail was sent. If it
                // fails or throws, the page stays open with the text.
                try
                {
                    if (await _viewModel.SendEmail(quoteModel.UnderWriterEmail))
                    {
                        await DisplayAlert("", "Mail Sent Successfully!", "Ok");
                        // On success the page leaves through its own navigation stack, whereas
                        // BackEvent pops a modal from the main page's navigation.
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert("", "An Error occured while sending email", "Ok");
                    }
                }
                catch (Exception ex)
                {
                    // When sending throws, the busy flag is reset and the exception goes to App
                    // Center Crashes. No alert is shown on this path.
                    _viewModel.IsBusy = false;
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            }
        }
        /// <summary>
        /// Returning true consumes the hardware back button, so the page closes only through the
        /// back image or after a successful send.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;

        }
    }
}
