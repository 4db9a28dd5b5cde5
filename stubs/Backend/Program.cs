// Stand-in for the carrier's servers: starts BackendServer on the address given by --urls.
Backend.BackendServer.Build(args).Run();
