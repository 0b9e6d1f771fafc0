// Starts the app on the platform stand-in and prints what its first page shows. Given a user
// name and password, it then signs in as a user would, through the identity server's form in
// the login web view, and prints the page that the app shows next.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Host;
using GARVADEX.BrokerApp.ViewModel;

HostPlatform.Init();
var app = HostPlatform.Start();
await HostPlatform.OnMainThread(async () =>
{
    var page = HostPlatform.CurrentPage(app);
    Console.WriteLine(string.Join(Environment.NewLine, HostPlatform.VisibleTexts(page)));
    if (args.Length < 2)
    {
        return;
    }
    ((LoginViewModel)page.BindingContext).LoginCommand.Execute(null);
    for (var i = 0; i < 100 && !HostPlatform.WebPages.Any(); i++) await Task.Delay(100);
    if (!HostPlatform.WebPages.Any() || !HostPlatform.WebPages.Values.First().Html.Contains("<form"))
    {
        Console.WriteLine("The sign-in page did not load; is the server stand-in running?");
        return;
    }
    await HostPlatform.SubmitForm(HostPlatform.WebPages.Keys.First(), new Dictionary<string, string> { ["username"] = args[0], ["password"] = args[1] });
    for (var i = 0; i < 100 && HostPlatform.CurrentPage(app) == page; i++) await Task.Delay(100);
    await Task.Delay(2000);
    Console.WriteLine();
    Console.WriteLine(string.Join(Environment.NewLine, HostPlatform.VisibleTexts(HostPlatform.CurrentPage(app))));
});
