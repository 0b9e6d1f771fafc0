/*
 * View model for a browser page that shows a source string and an optional email form. The back
 * command logs an analytics event and broadcasts a message for listeners to return to the app. The
 * send command marks the form busy and disabled while awaiting SendEmail, then restores both flags
 * and pops two pages off the main navigation stack. Bound properties notify the view through
 * SetProperty.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.GoogleAnalytics;
using System;
using System.Windows.Input;
using GARVADEX.BrokerApp.Models;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class BrowserViewModel : BaseViewModel
    {
        String browserSource = "";
        bool displayEmail;

        /// <summary>
        /// Each read builds a new Command, which publishes "BackToAppEvent" with an empty
        /// CommandMessage for any subscriber to handle.
        /// </summary>
        public ICommand backCommand
        {
            get
            {
                return new Command(() =>
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("BrowserView", "backCommand");
                    MessagingCenter.Send(new CommandMessage(""), "BackToAppEvent");
                });
            }
        }

        public String BrowserSource
        {
            get
            {
                return browserSource;
            }
            set
            {
                SetProperty(ref browserSource, value);
            }
        }

        public bool DisplayEmail
        {
            get
            {
                return displayEmail;
            }
            set { SetProperty(ref displayEmail, value); }
        }

        /// <summary>
        /// These are plain auto-properties with no change notification; the send command reads them
        /// when it runs.
        /// </summary>
        public String Email { get; set; }
        public String Message { get; set; }
        public String Subject { get; set; }
        /// <summary>
        /// Starts true so the form is usable before any send.
        /// </summary>
        bool enableEmail = true;
        public bool EnableEmail
        {
            get
            {
                return enableEmail;
            }
            set { SetProperty(ref enableEmail, value); }
        }

        public ICommand SendEmailCommand
        {
            get
            {
                return new Command(async delegate (object p)
                {
                    try
                    {
                        GoogleAnalytics.Current.Tracker.SendEvent("BrowserView", "SendEmailCommand");

                        IsBusy = true;
                        // Turning EnableEmail off while the send is awaited stops a second tap
                        // from sending twice.
                        EnableEmail = false;
                        await SendEmail(Email, Message, Subject);
                        IsBusy = false;
                        EnableEmail = true;
                        // Two pops leave both pages after a successful send; an exception from
                        // either pop also ends in the catch below.
                        await Application.Current.MainPage.Navigation.PopAsync();
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch (Exception m)
                    {
                        // A failed send leaves the form enabled, so the user can try again.
                        IsBusy = false;
                        EnableEmail = true;
                        Crashes.TrackError(m);
                    }
                });
            }
        }
    }
}
