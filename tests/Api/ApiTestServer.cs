using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace MobileTAv4.Tests.Api
{
    /// <summary>
    /// One HTTP listener on 127.0.0.1 (free port) that answers for both REST servers.
    /// SharedConstants reads its base-URI variable once, in a static initialiser, so the module
    /// initializer below sets MOBILETA_API_BASE_URL before any test runs; APIv4's BASE_URI points at
    /// the server stand-in of the job tests (Jobs/AppSession), so the APIv4 tests point it here with
    /// APIv4.SetAlterUrl(CloudTABase). Tests that use it belong to the "ApiServer" collection.
    /// </summary>
    public static class ApiTestServer
    {
        public static int Port { get; private set; }
        public static string CloudTABase => $"http://127.0.0.1:{Port}/ta/api/";
        public static string MobileTABase => $"http://127.0.0.1:{Port}/mobileta/api/";

        /// <summary>Answers a request with (status, JSON body).</summary>
        public static Func<RecordedRequest, (int status, string body)> Handler;
        public static readonly ConcurrentQueue<RecordedRequest> Requests = new ConcurrentQueue<RecordedRequest>();

        private static HttpListener _listener;

        [ModuleInitializer]
        internal static void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            _listener.Start();
            Environment.SetEnvironmentVariable("MOBILETA_API_BASE_URL", MobileTABase);
            Task.Run(ServeAsync);
        }

        public static void Reset(Func<RecordedRequest, (int status, string body)> handler)
        {
            while (Requests.TryDequeue(out _)) { }
            Handler = handler;
        }

        private static async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                var ctx = await _listener.GetContextAsync();
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = await reader.ReadToEndAsync();
                var req = new RecordedRequest
                {
                    Method = ctx.Request.HttpMethod,
                    PathAndQuery = ctx.Request.Url.PathAndQuery,
                    Body = body,
                };
                foreach (string key in ctx.Request.Headers.AllKeys)
                    req.Headers[key] = ctx.Request.Headers[key];
                Requests.Enqueue(req);

                var (status, reply) = Handler?.Invoke(req) ?? (404, "");
                var bytes = Encoding.UTF8.GetBytes(reply ?? "");
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                await ctx.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }

    public class RecordedRequest
    {
        public string Method { get; set; }
        public string PathAndQuery { get; set; }
        public string Body { get; set; }
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Header(string name) => Headers.TryGetValue(name, out var v) ? v : null;
    }

    [CollectionDefinition("ApiServer", DisableParallelization = true)]
    public class ApiServerCollection
    {
    }
}
