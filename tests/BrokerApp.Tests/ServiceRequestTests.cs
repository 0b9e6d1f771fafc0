using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.Models;
using GARVADEX.BrokerApp.Server;
using GARVADEX.BrokerApp.ServiceClients;
using GARVADEX.BrokerApp.ViewModel;
using GARVADEX.BrokerApp.Views;
using GARVADEX.BrokerApp.Views.Template;
using Plugin.FilePicker;
using Xamarin.Forms;
using Xunit;

namespace GARVADEX.BrokerApp.Tests
{
    public class ServiceRequestTests
    {
        readonly App app;
        readonly SaleClient sale;

        public ServiceRequestTests()
        {
            app = TestPlatform.Start();
            SessionManager.Instance.OrionBrokerIds = "7001,";
            SessionManager.Instance.OrionBrokerId = 7001;
            SessionManager.Instance.FirstName = "Dana";
            SessionManager.Instance.LastName = "Reyes";
            sale = new SaleClient(ConfigurationManager.SaleAPIBaseUrl);
        }

        static JsonObject StoredCase(int id) => StandInServer.Data["Cases"].AsArray().OfType<JsonObject>().Single(c => (int)c["Id"] == id);

        static string ChosenFile(string name)
        {
            var path = Path.Combine(HostPlatform.DataFolder, name);
            File.WriteAllText(path, "scan");
            CrossFilePicker.Current.NextFile = path;
            return path;
        }

        async Task<ServiceRequestViewModel> OpenServiceRequests(string filterBy)
        {
            var viewModel = new ServiceRequestViewModel { FilterBy = filterBy };
            await Ui.Navigation(app).PushAsync(new ServiceRequestsPage(viewModel));
            await Ui.Until(() => viewModel.HasLoaded);
            return viewModel;
        }

        async Task<Case> CreateIncompleteCase(string title)
        {
            await sale.CreateTicket(new Case { BrokerNumber = "7001", Status = "Incomplete", Title = title, AMSubtype = "Add Employee", Email = "alex.kim@accounts.test" });
            return (await sale.GetAllCases("7001")).AllCases.Single(c => c.Title == title);
        }

        [Fact]
        public Task StatusChipsFilterTheBrokersCases() => TestPlatform.OnMainThread(async () =>
        {
            var viewModel = await OpenServiceRequests("Active");
            var page = (ServiceRequestsPage)Ui.Top(app);
            Assert.All(viewModel.ServiceRequests, c => Assert.Contains(c.Status.ToLower(), ConfigurationManager.ActiveFilter));
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 2);

            Ui.TapOn(page, "Closed");
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 4);
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 2);

            Ui.TapOn(page, "Incomplete");
            Assert.Contains(viewModel.ServiceRequests, c => c.Status == "Incomplete");

            Ui.TapOn(page, "All");
            Assert.DoesNotContain(viewModel.ServiceRequests, c => c.Status == "Incomplete");
            Assert.Contains(viewModel.ServiceRequests, c => c.Id == 4);
            Assert.False(viewModel.NoCase);

            SessionManager.Instance.OrionBrokerIds = "7002,";
            Assert.True((await OpenServiceRequests("Incomplete")).NoCase);
        });

        [Fact]
        public Task RequestServiceButtonOpensTheRequestMenu() => TestPlatform.OnMainThread(async () =>
        {
            var viewModel = await OpenServiceRequests("All");

            viewModel.RequestServiceCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app) is RequestServicePage);
        });

        [Fact]
        public Task CancellingAnIncompleteRequestStoresItAsAbandoned() => TestPlatform.OnMainThread(async () =>
        {
            var request = await CreateIncompleteCase("Cancel me");
            Ui.Navigation(app);
            var view = new ServiceRequestView { BindingContext = request };
            HostPlatform.AlertAnswers.Enqueue(true);

            ((IButtonController)Ui.All<Button>(view).First()).SendClicked();

            await Ui.Until(() => (string)StoredCase(request.Id)["Status"] == "Abandoned");
            Assert.Equal("Cancel me", (string)StoredCase(request.Id)["Title"]);
            Assert.DoesNotContain((await OpenServiceRequests("Incomplete")).ServiceRequests, c => c.Id == request.Id);
        });

        [Fact]
        public Task EditingAnIncompleteRequestUploadsTheFilesAndSubmitsIt() => TestPlatform.OnMainThread(async () =>
        {
            var request = await CreateIncompleteCase("Complete me");
            Ui.Navigation(app);
            var view = new ServiceRequestView { BindingContext = request };

            ((IButtonController)Ui.All<Button>(view).Last()).SendClicked();
            await Ui.Until(() => Ui.Top(app) is RequiredDocumentsPage);
            var viewModel = (RequiredDocumentViewModel)Ui.Top(app).BindingContext;
            Assert.False(viewModel.NotEditRequest);
            ChosenFile("new-hire-form.pdf");
            viewModel.SelectAndUploadFileCommand.Execute(null);
            await Ui.Until(() => viewModel.HasFile);
            viewModel.SubmitRequestCommand.Execute("False");

            await Ui.Until(() => (string)StoredCase(request.Id)["Status"] == "New");
            Assert.Contains("new-hire-form.pdf", (string)StoredCase(request.Id)["Files"]);
            Assert.Contains(StandInServer.Data["UploadedFiles"].AsArray(), u => (string)u["Kind"] == "UploadServiceRequestFiles" && (string)u["Files"][0] == "new-hire-form.pdf");
            await Ui.Until(() => Ui.Top(app).Title == "Start");
        });

        [Fact]
        public Task AccountRequestForAQuoteIsCreated() => TestPlatform.OnMainThread(async () =>
        {
            await Ui.Navigation(app).PushAsync(new RequestServicePage(new RequestServiceViewModel()));
            Ui.TapOn(Ui.Top(app), "Employee Changes/ Requests");
            await Ui.Until(() => Ui.Top(app) is AccountManagementRequestPage);
            var rows = Ui.All<SubTypeRequest>(Ui.Top(app)).ToList();
            Assert.Equal(3, rows.Count);
            var row = rows.Single(r => ((Configuration.Schema.SubTypeRequest)r.BindingContext).SubtypeSelection == "Address Change");
            Ui.TapOn(row, row.BindingContext);
            await Ui.Until(() => Ui.Top(app) is TellUsYourRequestPage);
            var page = (TellUsYourRequestPage)Ui.Top(app);
            var viewModel = (TellUsYourRequestViewModel)page.BindingContext;

            viewModel.SearchText = "harb";
            await Ui.Until(() => viewModel.SuggestionListVisible);
            Assert.Equal(new[] { "harbor dental", "Other" }, viewModel.Suggestions.Select(s => s.Name));
            page.FindByName<ListView>("ContextDemoList").SelectedItem = viewModel.Suggestions[0];
            Assert.True(viewModel.SubmissionVisible);
            viewModel.Comment = "Chris Park moved";
            viewModel.SaveCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app).Title == "Start");
            var created = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Description == "Chris Park moved");
            Assert.Equal(("New", 9002, "Address Change", "harbor dental - Change an employee's address"), (created.Status, created.QuoteId.Value, created.AMSubtype, created.Title));
        });

        [Fact]
        public Task ComplianceRowOpensTheFormForItsTopic() => TestPlatform.OnMainThread(async () =>
        {
            await Ui.Navigation(app).PushAsync(new RequestServicePage(new RequestServiceViewModel()));

            Ui.TapOn(Ui.Top(app), "ERISA");

            await Ui.Until(() => Ui.Top(app) is TellUsYourRequestPage);
            var viewModel = (TellUsYourRequestViewModel)Ui.Top(app).BindingContext;
            Assert.Equal(("Dana Reyes - ERISA", "Submit", true), (viewModel.RequestTitle, viewModel.ButtonText, viewModel.DisplayCommentBox));
        });

        [Fact]
        public Task RequestNeedingADocumentIsSubmittedLaterWithValidReplyAddresses() => TestPlatform.OnMainThread(async () =>
        {
            var subtype = ConfigurationDatabase.Instance.GetSubTypeRequest().Single(s => s.SubtypeSelection == "Add Employee");
            await Ui.Navigation(app).PushAsync(new TellUsYourRequestPage(new TellUsYourRequestViewModel { SubTypeRequestModel = subtype }));
            var form = (TellUsYourRequestViewModel)Ui.Top(app).BindingContext;
            form.SearchText = "sunrise";
            await Ui.Until(() => form.SuggestionListVisible);
            ((TellUsYourRequestPage)Ui.Top(app)).FindByName<ListView>("ContextDemoList").SelectedItem = form.Suggestions[0];
            form.Comment = "Two new hires";
            form.SaveCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app) is RequiredDocumentsPage);
            ((RequiredDocumentViewModel)Ui.Top(app).BindingContext).SubmitRequestCommand.Execute("True");
            await Ui.Until(() => Ui.Top(app) is SubmitRequestPage);
            var submit = (SubmitRequestViewModel)Ui.Top(app).BindingContext;

            submit.SubmitCommand.Execute(null);
            Assert.Equal((true, "Please enter an email address"), (submit.IsInValidReplyTo, submit.ErrorMessage));
            submit.ReplyTo = "dana@brokers.test; hr@sunrise";
            submit.SubmitCommand.Execute(null);
            Assert.Equal((true, "Please enter a valid email address"), (submit.IsInValidReplyTo, submit.ErrorMessage));
            submit.ReplyTo = "dana@brokers.test; hr@sunrise.test";
            submit.SubmitCommand.Execute(null);
            Assert.False(submit.IsInValidReplyTo);

            await Ui.Until(() => Ui.Top(app).Title == "Start");
            var created = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Description == "Two new hires");
            Assert.Equal(("Incomplete", "dana@brokers.test;hr@sunrise.test", 9001), (created.Status, created.AmReplyto, created.QuoteId.Value));
        });

        [Fact]
        public Task CaseOwnerIsEmailedWithAndWithoutFiles() => TestPlatform.OnMainThread(async () =>
        {
            var request = (await sale.GetAllCases("7001")).AllCases.Single(c => c.Id == 2);
            var navigation = Ui.Navigation(app);
            await navigation.PushAsync(new ContentPage { Title = "Requests" });
            Ui.Tap(Ui.All<Image>(new ServiceRequestView { BindingContext = request }).Single(i => i.GestureRecognizers.Count > 0));
            await Ui.Until(() => Ui.Top(app) is EmailSupportPage);
            var email = (EmailSupportViewModel)Ui.Top(app).BindingContext;
            email.Message = "Any news?";
            email.SendEmailCommand.Execute(null);
            await Ui.Until(() => StandInServer.Data["Mails"].AsArray().Any(m => (string)m["MailBody"] == "Any news?"));
            var mail = StandInServer.Data["Mails"].AsArray().Last();
            Assert.Equal("alex.kim@accounts.test", (string)mail["ToEmail"]);
            Assert.StartsWith("CS-00002", (string)mail["Subject"]);

            Ui.Tap(Ui.All<Image>(new ServiceRequestView { BindingContext = request }).Single(i => i.GestureRecognizers.Count > 0));
            await Ui.Until(() => Ui.Top(app) is EmailSupportPage);
            email = (EmailSupportViewModel)Ui.Top(app).BindingContext;
            email.Message = "Files for you";
            email.AttachFilesCommand.Execute(null);
            await Ui.Until(() => Ui.Top(app) is EmailSupportDocumentPage);
            var withFiles = (EmailSupportDocViewModel)Ui.Top(app).BindingContext;
            ChosenFile("roster.xlsx");
            withFiles.SelectAndUploadFileCommand.Execute(null);
            await Ui.Until(() => withFiles.HasFile);
            withFiles.AttacheDocumentCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app).Title == "Requests");
            Assert.Contains(StandInServer.Data["Mails"].AsArray(), m => ((string)m["MailBody"]).StartsWith("Files for you") && ((string)m["MailBody"]).Contains("roster.xlsx"));
        });

        [Fact]
        public Task OwnerWithAShareFolderGetsTheFolderLink() => TestPlatform.OnMainThread(async () =>
        {
            Ui.Navigation(app);
            var request = new Case { CaseNumber = "CS-00009", Email = "accountmanagement@brokerapp.test", OwnerId = "am" };
            await app.MainPage.Navigation.PushAsync(new EmailSupportPage(new EmailSupportViewModel { Request = request, FromServiceRequest = true }));
            var email = (EmailSupportViewModel)Ui.Top(app).BindingContext;
            email.Message = "See folder";

            email.AttachFilesCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app) is InAppBrowserCode);
            Assert.Equal("http://127.0.0.1:5080/sharefile/upload/am", ((BrowserViewModel)Ui.Top(app).BindingContext).BrowserSource);
        });

        [Fact]
        public Task OtherRequestIsEmailedToAccountManagement() => TestPlatform.OnMainThread(async () =>
        {
            await Ui.Navigation(app).PushAsync(new RequestOtherServicePage());
            Ui.TapOn(Ui.Top(app), "accountmanagement@broker.example");
            await Ui.Until(() => Ui.Top(app) is EmailSupportPage);
            var email = (EmailSupportViewModel)Ui.Top(app).BindingContext;
            email.Message = "Please call me";

            email.SendEmailCommand.Execute(null);

            await Ui.Until(() => Ui.Top(app).Title == "Start");
            Assert.Contains(StandInServer.Data["Mails"].AsArray(), m => (string)m["MailBody"] == "Please call me" && (string)m["ToEmail"] == ConfigurationManager.AccountManagementEmail);
        });
    }
}
