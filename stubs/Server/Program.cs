// Stand-in for the CloudTA v4 API server and the ERP API server (and the outside services the app
// calls, Azure Face, Google geocoding and ipify): one small HTTP server on 127.0.0.1 that keeps its
// data in memory, loaded from seed.json. Prefixes on one port:
//   /ta/api/     CloudTA v4 API (CloudTa.cs)
//   /erpapi/     ERP API (Erp.cs)
//   /face/v1.0/  Azure Face, /maps/api/ Google geocoding and time zone (Outside.cs)
//   /ipify/      ipify: the caller's IP address as text
// Usage: dotnet run -- --port 5080 [--seed path/to/seed.json] [--token-minutes N]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class Req
    {
        public string Method;
        public string Path;
        public NameValueCollection Query;
        public NameValueCollection Headers;
        public string Body;
        /// <summary>The body as sent (an image posted as application/octet-stream).</summary>
        public byte[] Bytes;
        public Match Match;
        /// <summary>Scheme and authority the client used, e.g. "http://127.0.0.1:5080/".</summary>
        public string Root;
        /// <summary>The client's IP address.</summary>
        public string Caller;

        public string this[string group] => Uri.UnescapeDataString(Match.Groups[group].Value);

        public string Q(string name) => Query[name];

        public bool QBool(string name, bool dflt = false) => bool.TryParse(Query[name], out var b) ? b : dflt;

        public int? QInt(string name) => int.TryParse(Query[name], out var i) ? i : (int?)null;

        public JToken Json => string.IsNullOrWhiteSpace(Body) ? null : JToken.Parse(Body);

        public T Read<T>() => string.IsNullOrWhiteSpace(Body) ? default(T) : JsonConvert.DeserializeObject<T>(Body);

        public string Bearer
        {
            get
            {
                var auth = Headers["Authorization"];
                return auth != null && auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : null;
            }
        }
    }

    public class Resp
    {
        public int Status = 200;
        public string Body = "";

        public static Resp Json(object o, int status = 200) => new Resp { Status = status, Body = JsonConvert.SerializeObject(o) };
    }

    public class Route
    {
        public string Method;
        public Regex Pattern;
        public Func<Req, Resp> Handler;

        public Route(string method, string pattern, Func<Req, Resp> handler)
        {
            Method = method;
            Pattern = new Regex("^" + pattern + "/?$", RegexOptions.IgnoreCase);
            Handler = handler;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5080;
            var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
            int? tokenMinutes = null;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--seed") seed = args[i + 1];
                if (args[i] == "--token-minutes") tokenMinutes = int.Parse(args[i + 1]);
            }

            var store = Store.Load(seed);
            store.company.tokenMinutes = tokenMinutes ?? store.company.tokenMinutes;
            // The ipify route ignores the query string, so a request with format=json, which the
            // real ipify answers as {"ip": ...}, still gets the bare address here. Serve also
            // sends this bare address with an application/json content type, where ipify's
            // plain-text answer comes as text/plain.
            var services = new List<(string prefix, List<Route> routes)>
            {
                ("/ta/api/", new CloudTa(store).Routes()),
                ("/erpapi/", new Erp(store).Routes()),
                ("/ipify/", new List<Route> { new Route("GET", "", req => new Resp { Body = req.Caller }) }),
                ("/", new Outside(store).Routes()),
            };

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"listening on http://127.0.0.1:{port}");
            Console.Out.Flush();

            while (true)
            {
                var ctx = listener.GetContext();
                Task.Run(() => Serve(ctx, services, store));
            }
        }

        static void Serve(HttpListenerContext ctx, List<(string prefix, List<Route> routes)> services, Store store)
        {
            Resp resp;
            var request = ctx.Request;
            var path = request.Url.AbsolutePath;
            try
            {
                var bytes = new MemoryStream();
                request.InputStream.CopyTo(bytes);
                var body = Encoding.UTF8.GetString(bytes.ToArray());
                resp = null;
                foreach (var (prefix, routes) in services)
                {
                    if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                    var rest = path.Substring(prefix.Length);
                    foreach (var route in routes)
                    {
                        if (!string.Equals(route.Method, request.HttpMethod, StringComparison.OrdinalIgnoreCase)) continue;
                        var m = route.Pattern.Match(rest);
                        if (!m.Success) continue;
                        var req = new Req
                        {
                            Method = request.HttpMethod,
                            Path = rest,
                            Query = request.QueryString,
                            Headers = request.Headers,
                            Body = body,
                            Bytes = bytes.ToArray(),
                            Match = m,
                            Root = request.Url.GetLeftPart(UriPartial.Authority) + "/",
                            Caller = request.RemoteEndPoint.Address.ToString()
                        };
                        lock (store.Lock)
                            resp = route.Handler(req);
                        break;
                    }
                    if (resp != null) break;
                }
                resp = resp ?? Resp.Json(new { returnCode = 404, returnMessage = $"No route for {request.HttpMethod} {path}" }, 404);
            }
            catch (Exception ex)
            {
                resp = Resp.Json(new { returnCode = 500, returnMessage = ex.Message }, 500);
            }

            Console.WriteLine($"{request.HttpMethod} {request.Url.PathAndQuery} -> {resp.Status}");
            try
            {
                var bytes = Encoding.UTF8.GetBytes(resp.Body);
                ctx.Response.StatusCode = resp.Status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }
    }
}
