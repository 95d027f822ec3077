using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Adl.Tests.Infrastructure
{
    /// <summary>
    /// A service the program calls over HTTP (an alarm centre, an events API, Pushy) on 127.0.0.1, a free port: it records
    /// each request and answers it with the status <see cref="Answer"/> gives, with no body. The tests point the program's
    /// settings at <see cref="Url"/>.
    /// </summary>
    internal sealed class HttpReceiver : IDisposable
    {
        /// <summary>A request received (its path with the query) and the status it was answered with.</summary>
        public sealed record Request(string Method, string Path, string Authorization, string Body)
        {
            public int Status { get; init; }

            /// <summary>"METHOD /path body", without the body when there is none.</summary>
            public override string ToString() => $"{Method} {Path} {Body}".TrimEnd();
        }

        private readonly HttpListener _listener = new HttpListener();
        public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();
        public Func<Request, HttpStatusCode> Answer { get; set; } = request => HttpStatusCode.OK;
        public string Url { get; }

        public HttpReceiver()
        {
            // Port 0 lets the system choose a free port. The probe is stopped so the HttpListener
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // HttpListener requires a prefix that ends with '/'.
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // One request is handled at a time. The next context is awaited only after the answer
            // is sent, so Requests holds requests in arrival order.
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    using var reader = new StreamReader(context.Request.InputStream);
                    var request = new Request(context.Request.HttpMethod, context.Request.RawUrl, context.Request.Headers["Authorization"], reader.ReadToEnd());
                    // Answer sees each request before it is recorded, so a test's Answer can count
                    // requests, as the failure counters do.
                    var status = (int)Answer(request);
                    // The request is recorded before the response is closed, so the caller has its
                    // answer only once the request is in Requests.
                    Requests.Enqueue(request with { Status = status });
                    context.Response.StatusCode = status;
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => _listener.Close();
    }
}
