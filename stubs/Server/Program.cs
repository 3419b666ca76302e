// Stand-in for the app's content server (https://learning.example/englishCourse/api/): entry point; run with `dotnet run --project stubs/Server -- --urls http://127.0.0.1:8080 [--key KEY]`.
var app = ContentServer.Build(args);
app.Start();
Console.WriteLine("Content server stand-in listening on " + string.Join(", ", app.Urls) + " (Ctrl+C stops it)");
app.WaitForShutdown();
