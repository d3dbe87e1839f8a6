// Starts the stand-in for the platform's remote classic and core APIs (see LiveServerApp).
LiveServer.LiveServerApp.Build(args).Run();
