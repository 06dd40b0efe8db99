// Stands in for the app's web API (the server the app talks to).
// Run: dotnet run --project stubs/SmartMISAPI -- [port]   (default 5080; 0 picks a free port)
using SmartMISApiStub;

int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var app = ApiServer.Create($"http://127.0.0.1:{port}", ApiStore.LoadDefault());
await app.StartAsync();
Console.WriteLine("SmartMIS API stand-in listening on " + app.Urls.First());
await app.WaitForShutdownAsync();
