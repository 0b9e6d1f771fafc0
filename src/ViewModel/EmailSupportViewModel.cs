/*
 * Backs a support e-mail screen: it holds the subject, the message and an optional service
 * request, and offers two commands. SendEmailCommand checks that a message was typed and sends it
 * through SendEmail to either the configured support address or the request's address. It then
 * reports the outcome in an alert and leaves the screen. AttachFilesCommand looks up a
 * share-folder link for the request's address in the configured JSON. It opens either an in-app
 * browser on that folder or a document page carrying the same message, subject and address. Both
 * commands read Message, which also refreshes IsValid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using Plugin.GoogleAnalytics;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Views;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.ViewModel
{
    public class EmailSupportViewModel : BaseViewModel
    {
        /// <summary>
        /// Both fields start as empty strings rather than null, so the message check fails until
        /// text is entered.
        /// </summary>
        string subject = "";
        string message = "";

        bool fromServiceRequest;
        public bool FromServiceRequest
        {
            set
            {
                SetProperty(ref fromServiceRequest, value);
            }
            get
            {
                return fromServiceRequest;
            }
        }

        bool isValid;
        public bool IsValid
        {
            set
            {
                SetProperty(ref isValid, value);
            }
            get
            {
                return isValid;
            }
        }


        public string Subject
        {
            set
            {
                SetProperty(ref subject, value);
            }
            get
            {
                return subject;
            }
        }

        public string Message
        {
            set
            {
                SetProperty(ref message, value);
            }
            get
            {
                // IsValid is recomputed here, each time Message is read, and not in the setter. It
                // follows the text only after something reads this property, such as the commands
                // below.
                if(!string.IsNullOrEmpty(message))
                {
                    IsValid = true;
                }
				else
				{
                    IsValid = false;
	            }
                return message;
               
            }
        }

        Case serviceRequest;
        public Case Request
        {
            set
            {
                SetProperty(ref serviceRequest, value);
            }
            get
            {
                return serviceRequest;
            }
        }

        bool canEdit;
        public bool CanEditSubject
		{
			set
			{
				SetProperty(ref canEdit, value);
			}
			get
			{
                return canEdit;
			}
		}

        public ICommand SendEmailCommand
        {
            get
            {
                // Each read of this property builds a new Command around the same handler.
                return new Command(async (p) =>
                {
                    try
                    {
						GoogleAnalytics.Current.Tracker.SendEvent("EmailSupportView", "SendEmailCommand");
						if (string.IsNullOrEmpty(Message))
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Please enter message", "OK");
                            return;
                        }

                        // IsBusy stays set across the await and is cleared on both the normal path
                        // and in the catch.
                        IsBusy = true;
                        bool status = false;
                        // FromServiceRequest picks the recipient: when false, the configured
                        // support address; when true, Request must be set or this throws and the
                        // catch clears IsBusy and says the e-mail was not sent.
                        if( !FromServiceRequest)
                        {
                            status = await SendEmail(Configuration.ConfigurationManager.AccountManagementEmail, Message, Subject);
						}
                        else
						{
							status = await SendEmail(Request.Email, Message, Subject);
						}
                        IsBusy = false;


                        // The navigation below runs whether or not the send succeeded; only the
                        // alert text differs.
                        if (status)
                        {
                            await App.Current.MainPage.DisplayAlert("", "Email Sent", "Ok");
                        }
                        else
                        {
                            await App.Current.MainPage.DisplayAlert("", "An Error occured while sending email", "Ok");
                        }

						// When the screen was opened from a service request, it leaves with a
						// single pop.
						if (fromServiceRequest)
						{
							await Application.Current.MainPage.Navigation.PopAsync();
							return;
						}

                        int i;
                        // The loop body runs exactly once, for i = 1. It removes the page just
                        // under the current one, and the pop after it removes the current page.
                        // Two pages leave, so a stack A, B, C becomes A, C and then A.
                        for (i = 1; i < 2; i++)
                        {
                            Application.Current.MainPage.Navigation.RemovePage(Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]);
                        }
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch(Exception)
                    {
                        IsBusy = false;
                        await App.Current.MainPage.DisplayAlert("", "An Error occured while sending email", "Ok");
                    }
                });
            }
        }


        public ICommand AttachFilesCommand
        {
            get
            {
                return new Command(async (p) =>
                {
                    try
                    {
						GoogleAnalytics.Current.Tracker.SendEvent("EmailSupportView", "AttachFilesCommand");

						// Quotes are stripped and case and surrounding spaces are ignored only on
						// the configured ISREmail; Request.Email is only lower-cased and trimmed.
						// An entry without an ISREmail matches no request; a null Request throws
						// into the silent catch.
						UnderwriterShareLinkModel shareFileLink = JsonConvert.DeserializeObject<List<UnderwriterShareLinkModel>>(ConfigurationManager.ShareFileJson).Where(k => k.ISREmail?.Replace("'","").ToLower().Trim() == Request.Email.ToLower().Trim()).FirstOrDefault();

                        // The message is checked only after the share-link lookup, so an error in
                        // the lookup ends in the silent catch before this alert can show.
                        if (string.IsNullOrEmpty(Message))
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Please enter message", "OK");
                            return;
                        }
                        // An entry whose link is missing or empty falls through to the document
                        // page.
                        if (shareFileLink != null && !string.IsNullOrEmpty(shareFileLink.SharefileLink))
                        {
                            // BrowserSource strips single quotes before parsing the link as a Uri,
                            // and a link that can't be parsed throws into the silent catch. The
                            // link appended to the HTML message keeps its quotes.
                            await App.Current.MainPage.Navigation.PushAsync(new InAppBrowserCode(new BrowserViewModel()
                            {
                                BrowserSource = new Uri(shareFileLink.SharefileLink.Replace("'","")).ToString(),
								Title = "Attach file",
                                DisplayEmail = true,
                                Email = Request.Email,
                                Message = Message + "<br><br>Please review the files might have attached in the below folder.<br>" + shareFileLink.SharefileLink,
                                Subject = Subject
                            }));

                            return;
						}
	                    // Without a usable share link, the message, subject and request address go
	                    // to the document page instead.
	                    await App.Current.MainPage.Navigation.PushAsync(new EmailSupportDocumentPage(new EmailSupportDocViewModel()
	                    {
                            EmailMessage = Message, Subject = Subject,ToEmail = Request.Email
	                    }));

                    }
                    catch(Exception)
                    {
                    }
                });
            }
        }
    }
}
