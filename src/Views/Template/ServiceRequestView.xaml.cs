/*
 * Shows a single service request (a Case) and handles its owner-email, cancel and edit actions.
 * Cancel and edit act only on requests whose status is "incomplete"; both build an update record
 * through TicketModel. Cancel submits that record through SaleClient and reports the result over
 * MessagingCenter ("SetLoader" around the call, "MoveBack" on success). Edit hands the record to
 * RequiredDocumentsPage together with the subtype configuration that matches the request.
 */
using System;
using System.Linq;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Configuration.Schema;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GARVADEX.BrokerApp.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceRequestView : ContentView
    {
        public ServiceRequestView()
        {
            InitializeComponent();
        }

        async void EmailOwner_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap gesture's parameter is expected to be the bound Case; the email page is
            // opened with a fixed subject and flagged as coming from a service request.
            var request = (Case)((TappedEventArgs)e).Parameter;

            await Application.Current.MainPage.Navigation.PushAsync(new EmailSupportPage(
                new EmailSupportViewModel
                {
                    Request = request,
                    CanEditSubject = false,
                    FromServiceRequest = true
                }));
        }

        async void CancelRequest_Clicked(System.Object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            var request = (Case)btn.CommandParameter;
            // Status is compared case-insensitively after trimming, so " Incomplete " passes; a
            // null request, an empty status or any other status makes the button do nothing.
            if (request != null && !string.IsNullOrEmpty(request.Status) && request.Status.ToLower().Trim() == "incomplete")
            {
                var cancelTicket = await Application.Current.MainPage.DisplayAlert("", "Cancel Request", "Yes", "No");
                if (cancelTicket)
                {
                    var saleClient = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
                    // Passing an empty status makes TicketModel set Status to "Abandoned", so
                    // cancelling is sent as an update ("U") to the existing Id rather than as a
                    // new case.
                    var newCase = TicketModel(request, "");
                    // The loader is switched on before the awaited call and off after it returns,
                    // so the busy indicator spans the network request.
                    MessagingCenter.Send(new CommandMessage("true"), "SetLoader");
                    var response = await saleClient.CreateTicket(newCase);
                    MessagingCenter.Send(new CommandMessage("false"), "SetLoader");
                    if (!response)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "An Error occured", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Your Request has been cancelled. Thank You", "OK");
                        // "MoveBack" is sent only after a successful cancel, once the user has
                        // dismissed the confirmation.
                        MessagingCenter.Send(new CommandMessage("true"), "MoveBack");
                    }
                }
            }
        }

        async void EditRequest_Clicked(System.Object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            var request = (Case)btn.CommandParameter;
            if (request != null && !string.IsNullOrEmpty(request.Status) && request.Status.ToLower().Trim() == "incomplete")
            {
                // The edit record carries status "New" instead of "Abandoned".
                var newTicket = TicketModel(request, "New");
                // The configured subtype is found by matching its SubtypeSelection to the
                // request's ServiceRequested; with no match no page opens, and with several the
                // first is used.
                var subTypeRequest = ConfigurationDatabase.Instance.GetSubTypeRequest().Where(k => k.SubtypeSelection == request.ServiceRequested);
                if (subTypeRequest.Any())
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new RequiredDocumentsPage(
                        new RequiredDocumentViewModel
                        {
                            SubTypeRequestModel = subTypeRequest.FirstOrDefault(),
                            Ticket = newTicket,
                            NotEditRequest = false
                        }));
                }
            }
        }

        /// <summary>
        /// Builds a fresh update record from an existing case, keeping only Id and CaseNumber.
        /// Category "Compliance" selects the compliance record type, and any other value selects
        /// account management. The broker comes from the current session, most other text fields
        /// are reset to empty, and both dates use local time.
        /// </summary>
        private Case TicketModel(Case existingCase, string status = "")
        {
            return new Case
            {
                Id = existingCase.Id,
                Action = "U",
                Status = status == "" ? "Abandoned" : status,
                Origin = "WBBroker",
                Priority = "Medium",
                IsClosed = false,
                BrokerId = SessionManager.Instance.OrionBrokerId,
                BrokerNumber = SessionManager.Instance.OrionBrokerId.ToString(),
                RecordTypeId = existingCase.Category == "Compliance" ? ConfigurationManager.RecordTypeId_ComplianceType : ConfigurationManager.RecordTypeId_AccountManagement,
                Type = "",
                AMSubtype = "",
                Category = "",
                ProviderSearchType = "",
                IsNewCase = true,
                GroupName = "",
                AMNonDradaTecGroup = "",
                WBQuoting = "",
                CaseNumber = existingCase.CaseNumber,
                AccountName = string.Empty,
                ParentAccountName = string.Empty,
                SuppliedName = string.Empty,
                SuppliedEmail = string.Empty,
                Subject = string.Empty,
                Description = string.Empty,
                OwnerId = string.Empty,
                LastModifiedById = "",
                ContactEmail = "",
                QuoteName = "",
                InsideSalesRep = "",
                FieldSalesRep = "",
                QuotePolicy = "",
                PolicyNumbers = "",
                Title = "",
                Files = "",
                UpdatedBy = "",
                ContactName = "",
                CreatedById = "",
                Email = "",
                CreatedBy = "",
                PreSale = "False",
                UpdatedDate = DateTime.Now,
                LastModifiedDate = DateTime.Now
            };
        }
    }
}
