// Starts the stand-in of the app's servers on 127.0.0.1:5080 (see StandInServer).
GARVADEX.BrokerApp.Server.StandInServer.Build().Run();
