// Stand-in for the game's score server, in memory and bound to 127.0.0.1 (port from --port, 5080 by
// default). It serves the two paths that the game posts its form to, each with the JSON of
// RankUI.RequestData under the field "json": the upload (path ending in "Upload") keeps per device
// id the best score and the latest name; the top list (path ending in "Toplist") answers a
// RankUI.ResponseData, best first, ranks from 1. The game's host names stay as written: it is
// reached as an HTTP proxy (HTTP_PROXY=http://127.0.0.1:PORT).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace RankServer
{
    public static class Server
    {
        private const int TopCount = 50;

        public sealed class Entry
        {
            public string deviceId { get; set; }
            public string name { get; set; }
            public int score { get; set; }
            public int rank { get; set; }
        }

        public static WebApplication Build(int port)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls("http://127.0.0.1:" + port);
            WebApplication app = builder.Build();
            Dictionary<string, Entry> best = new Dictionary<string, Entry>();

            app.MapPost("/{path}", async (string path, HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                Entry sent = JsonSerializer.Deserialize<Entry>(form["json"].ToString());
                lock (best)
                {
                    if (path.EndsWith("Upload"))
                    {
                        best.TryGetValue(sent.deviceId, out Entry old);
                        best[sent.deviceId] = new Entry { deviceId = sent.deviceId, name = sent.name, score = Math.Max(sent.score, old?.score ?? 0) };
                        return Results.Json(new { result = "ok", msg = "" });
                    }
                    if (path.EndsWith("Toplist"))
                    {
                        Entry[] top = best.Values.OrderByDescending(e => e.score).Take(TopCount)
                            .Select((e, i) => new Entry { deviceId = e.deviceId, name = e.name, score = e.score, rank = i + 1 }).ToArray();
                        return Results.Json(new { result = "ok", msg = "", dataList = top });
                    }
                }
                return Results.NotFound();
            });
            return app;
        }

        public static void Main(string[] args)
        {
            int at = Array.IndexOf(args, "--port");
            Build(at >= 0 ? int.Parse(args[at + 1]) : 5080).Run();
        }
    }
}
