// Stand-in for the Ranger back end and the OpenALPR plate-recognition API (README, "Back-end replacement (stubs/Server)").
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuameFen.Stubs.Server
{
    public static class Program
    {
        public const string DEFAULT_URLS = "http://127.0.0.1:5080";

        public static void Main(string[] args)
        {
            string sUrls = ArgValue(args, "--urls") ?? DEFAULT_URLS;
            string sDataFile = ArgValue(args, "--data") ?? Path.Combine(AppContext.BaseDirectory, "data.json");

            var app = Start(sUrls, sDataFile);
            Console.WriteLine("Listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>
        /// Starts the server on the given addresses (port 0 picks a free port; app.Urls tells which)
        /// with its data seeded from dataFile.
        /// </summary>
        public static WebApplication Start(string urls, string dataFile)
        {
            var backEnd = new BackEnd(File.ReadAllText(dataFile));

            var builder = WebApplication.CreateSlimBuilder();
            builder.Services.AddSingleton(backEnd);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(urls.Split(';', StringSplitOptions.RemoveEmptyEntries));
            var app = builder.Build();

            app.MapPost("/v3/recognize_bytes", async (HttpContext http) =>
            {
                string sBody = await new StreamReader(http.Request.Body).ReadToEndAsync();
                var (iStatus, sJson) = backEnd.RecognizeBytes(http.Request.Query["secret_key"], http.Request.Query["country"], sBody, http.Request.ContentType);
                return Results.Text(sJson, "application/json", null, iStatus);
            });

            // {base}{service}.asmx/{method}: the base may be any path.
            app.MapPost("/{**path}", async (HttpContext http, string path) =>
            {
                var parts = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
                int i = Array.FindLastIndex(parts, p => p.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase));
                if (i < 0 || i != parts.Length - 2)
                {
                    return Fault(404, "Unknown web service address: /" + path);
                }

                JObject req;
                try
                {
                    string sBody = await new StreamReader(http.Request.Body).ReadToEndAsync();
                    req = JObject.Parse(sBody).GetValue("req", StringComparison.OrdinalIgnoreCase) as JObject;
                }
                catch (JsonException ex)
                {
                    return Fault(500, "Invalid JSON: " + ex.Message);
                }
                if (req == null)
                {
                    return Fault(500, "Invalid web service call, missing value for parameter: 'req'.");
                }

                string sService = parts[i].Substring(0, parts[i].Length - ".asmx".Length);
                JObject d = backEnd.Call(sService, parts[i + 1], req);
                if (d == null)
                {
                    return Fault(404, $"Unknown web method {parts[i + 1]} of {sService}.");
                }
                return Results.Text(BackEnd.ToJson(new JObject { ["d"] = d }), "application/json");
            });

            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// An ASMX fault body.
        /// </summary>
        private static IResult Fault(int iStatus, string sMessage)
        {
            // Every fault here reports System.InvalidOperationException with an empty stack trace,
            // whatever the cause, such as bad JSON; a real ASMX service reports the type of the
            // exception it actually threw.
            var fault = new JObject { ["Message"] = sMessage, ["StackTrace"] = "", ["ExceptionType"] = "System.InvalidOperationException" };
            return Results.Text(fault.ToString(Formatting.None), "application/json", null, iStatus);
        }

        private static string ArgValue(string[] args, string sName)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].Equals(sName, StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length) return args[i + 1];
                if (args[i].StartsWith(sName + "=", StringComparison.OrdinalIgnoreCase)) return args[i].Substring(sName.Length + 1);
            }
            return null;
        }
    }
}
