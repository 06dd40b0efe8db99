// Stands in for the app's web API (the server the app talks to): POST /api/{Method} with a JSON
// object of the parameters AppComLogic sends, replying JSON computed from the in-memory ApiStore.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace SmartMISApiStub
{
    public static class ApiServer
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            DictionaryKeyPolicy = null,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };

        /// <summary>Builds the server for url (e.g. "http://127.0.0.1:0"); after StartAsync, app.Urls holds the bound address.</summary>
        public static WebApplication Create(string url, ApiStore store)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                ApplicationName = typeof(ApiServer).Assembly.GetName().Name,
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = null;
                o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            });
            var app = builder.Build();
            var methods = new ApiHandlers(store).Methods();
            // A real server never answers at once: the app's screens start their fetch in OnCreate
            // and fill views that OnCreateView makes right after, which needs the reply to come later.
            app.Use(async (context, next) => { await System.Threading.Tasks.Task.Delay(5); await next(); });

            app.MapPost("/api/{method}", async (string method, HttpRequest request) =>
            {
                if (!methods.TryGetValue(method, out var handler))
                    return Results.Json("Unknown method " + method, Json, statusCode: 404);
                try
                {
                    var args = await Args.Read(request);
                    object reply;
                    lock (store) reply = handler(args);
                    return Results.Json(reply, Json);
                }
                catch (Exception ex) when (ex is BadRequestException || ex is JsonException)
                {
                    return Results.Json(ex.Message, Json, statusCode: 400);
                }
            });
            return app;
        }
    }

    public class BadRequestException : Exception
    {
        public BadRequestException(string message) : base(message) { }
    }

    /// <summary>The request's JSON object as name -> text (names matched case-insensitively).</summary>
    public class Args
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static async Task<Args> Read(HttpRequest request)
        {
            using var doc = await JsonDocument.ParseAsync(request.Body);
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
                throw new BadRequestException("A JSON object is expected");
            var args = new Args();
            foreach (var p in doc.RootElement.EnumerateObject())
                args.values[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.Null => null,
                    JsonValueKind.String => p.Value.GetString(),
                    _ => p.Value.GetRawText(),
                };
            return args;
        }

        public string Opt(string name) => values.TryGetValue(name, out var v) ? v : null;

        public string Req(string name)
        {
            string v = Opt(name);
            if (string.IsNullOrWhiteSpace(v)) throw new BadRequestException(name + " is required");
            return v.Trim();
        }

        public DateTime Date(string name, params string[] formats)
        {
            string v = Req(name);
            if (DateTime.TryParseExact(v, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d.Date;
            throw new BadRequestException(name + " is not a date: " + v);
        }

        public DateTime? OptDate(string name, params string[] formats) =>
            string.IsNullOrWhiteSpace(Opt(name)) ? null : Date(name, formats);
    }
}
