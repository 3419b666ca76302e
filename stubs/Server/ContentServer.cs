// Stand-in for the app's content server (https://learning.example/englishCourse/api/): the routes src/ calls, served from data/ next to the dll.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Primitives;

/// <summary>
/// Builds the content server stand-in. Options: ASP.NET's own (e.g. <c>--urls http://127.0.0.1:0</c>),
/// <c>--key KEY</c> (the Api-Auth-Key value expected; default the app's <c>YOUR_API_KEY</c>).
/// Chapter zips are served outside the API, under <c>/englishCourse/chapters/</c>, without the
/// key, as the app downloads them with a plain <c>new WWW(link)</c>. After <c>Start()</c>,
/// <c>app.Urls</c> holds the bound address, port included.
/// </summary>
public static class ContentServer
{
    public const string Prefix = "/englishCourse/api/";
    public const string Chapters = "/englishCourse/chapters/";
    public const string DefaultKey = "YOUR_API_KEY";
    public const string KeyHeader = "Api-Auth-Key";

    static readonly JsonSerializerOptions JsonOut = new() { WriteIndented = false };

    public static WebApplication Build(string[] args)
    {
        string key = DefaultKey;
        var rest = new List<string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--key" && i + 1 < args.Length) key = args[++i];
            else rest.Add(args[i]);
        }

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = rest.ToArray(),
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.ClearProviders();
        builder.Logging.AddConsole();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);

        var store = new Store(Path.Combine(AppContext.BaseDirectory, "data"));
        builder.Services.AddSingleton(store);

        var app = builder.Build();

        // Every request under the API prefix must carry the key.
        app.Use(async (ctx, next) =>
        {
            string path = ctx.Request.Path.Value ?? "";
            bool underApi = path.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase);
            if (underApi && ctx.Request.Headers[KeyHeader] != key)
            {
                ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await WriteJson(ctx, new JsonObject { ["response_code"] = "401", ["response_message"] = "Missing or wrong " + KeyHeader });
                return;
            }
            await next(ctx);
        });

        app.MapPost(Prefix + "auth/device_details", async (HttpContext ctx) =>
        {
            var form = await ReadForm(ctx.Request);
            string id = form.GetValueOrDefault("device_id").ToString();
            if (id.Length == 0)
                return Json(new JsonObject { ["response_code"] = "400", ["response_message"] = "device_id is required" });
            store.Devices[id] = new Device(id, form.GetValueOrDefault("device_token").ToString(), form.GetValueOrDefault("device_type").ToString());
            return Json(new JsonObject { ["response_code"] = "200", ["response_message"] = "Device saved" });
        });

        app.MapGet(Prefix + "content/get_all_content", (HttpContext ctx) =>
        {
            string root = ctx.Request.Scheme + "://" + ctx.Request.Host.Value + Chapters;
            var courses = (JsonArray)store.Courses.DeepClone();
            foreach (var chapter in courses.SelectMany(c => c!["class"]!.AsArray()).SelectMany(k => k!["chapter"]!.AsArray()))
                chapter!["chapter_link"] = root + chapter["chapter_id"];
            return Json(new JsonObject { ["response_code"] = "200", ["response_data"] = courses });
        });

        app.MapGet(Chapters + "{id}", (string id) =>
        {
            string dir = Path.Combine(store.DataDir, "chapters", id);
            if (!Directory.Exists(dir))
                return Results.NotFound();
            var bytes = new MemoryStream();
            using (var zip = new ZipArchive(bytes, ZipArchiveMode.Create, leaveOpen: true))
                foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
            return Results.File(bytes.ToArray(), "application/zip", id + ".zip");
        });

        app.MapPost(Prefix + "notification/device_notification", async (HttpContext ctx) =>
        {
            var form = await ReadForm(ctx.Request);
            if (form.GetValueOrDefault("device_id").ToString().Length == 0)
                return Json(new JsonObject { ["response_code"] = "400", ["response_message"] = "device_id is required" });
            var list = new JsonArray();
            lock (store.Notifications)
                foreach (var n in store.Notifications) list.Add(n.DeepClone());
            return Json(new JsonObject { ["response_code"] = "200", ["response_data"] = list });
        });

        app.MapPost(Prefix + "notification/delete_notification", async (HttpContext ctx) =>
        {
            var form = await ReadForm(ctx.Request);
            string id = form.GetValueOrDefault("notification_id").ToString();
            int removed;
            lock (store.Notifications)
                removed = store.Notifications.RemoveAll(n => n["notification_id"]?.ToString() == id && id.Length > 0);
            return removed > 0
                ? Json(new JsonObject { ["response_code"] = "200", ["response_message"] = "Notification deleted" })
                : Json(new JsonObject { ["response_code"] = "404", ["response_message"] = "No such notification" });
        });

        return app;
    }

    static async Task<Dictionary<string, StringValues>> ReadForm(HttpRequest request)
    {
        return (await request.ReadFormAsync()).ToDictionary(p => p.Key, p => p.Value);
    }

    static IResult Json(JsonNode body) => Results.Text(body.ToJsonString(JsonOut), "application/json", Encoding.UTF8);

    static Task WriteJson(HttpContext ctx, JsonNode body)
    {
        ctx.Response.ContentType = "application/json; charset=utf-8";
        return ctx.Response.WriteAsync(body.ToJsonString(JsonOut));
    }

    public sealed record Device(string Id, string Token, string Type);

    /// <summary>
    /// The server's data: the course index and notices loaded from data/ at start, and what requests
    /// change in memory (registered devices, deleted notices). Tests can get it with
    /// <c>app.Services.GetRequiredService&lt;ContentServer.Store&gt;()</c>.
    /// </summary>
    public sealed class Store
    {
        public string DataDir { get; }
        public JsonArray Courses { get; }
        /// <summary>Current notices; lock the list while using it.</summary>
        public List<JsonNode> Notifications { get; }
        public ConcurrentDictionary<string, Device> Devices { get; } = new();

        public Store(string dataDir)
        {
            DataDir = dataDir;
            Courses = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "courses.json")))!.AsArray();
            Notifications = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "notifications.json")))!
                .AsArray().Select(n => n!.DeepClone()).ToList();
        }
    }
}
