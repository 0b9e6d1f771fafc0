// Starts the app on the platform stand-in and prints what its first page shows.
using System;
using GARVADEX.BrokerApp.Host;

HostPlatform.Init();
var app = HostPlatform.Start();
var page = HostPlatform.CurrentPage(app);
if (page == null)
{
    Console.WriteLine("The app started with no main page.");
    return;
}
foreach (var text in HostPlatform.VisibleTexts(page))
{
    Console.WriteLine(text);
}
