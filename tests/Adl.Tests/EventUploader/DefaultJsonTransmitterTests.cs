using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Transmitters;
using Xunit;

namespace Adl.Tests.EventUploader
{
    public class DefaultJsonTransmitterTests
    {
        private const string CallerName = "EUP_DefaultJsonTransmitter";

        /// <summary>A receiver on 127.0.0.1 that answers one request with the given status.</summary>
        private sealed class Receiver : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public Task<(string Method, string ContentType, string Authorization, string Body)> Request { get; }
            public string Url { get; }

            public Receiver(HttpStatusCode answer)
            {
                var port = FreePort();
                Url = $"http://127.0.0.1:{port}/events/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                Request = Task.Run(async () =>
                {
                    var context = await _listener.GetContextAsync();
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = reader.ReadToEnd();
                    context.Response.StatusCode = (int)answer;
                    context.Response.Close();
                    return (context.Request.HttpMethod, context.Request.ContentType, context.Request.Headers["Authorization"], body);
                });
            }

            private static int FreePort()
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            public void Dispose() => _listener.Close();
        }

        private static DefaultJsonTransmitter CreateTransmitter(int subscriberId, string url)
        {
            EupSettings.Set(CallerName, subscriberId, "Url", url);
            return new DefaultJsonTransmitter { SubscriberId = subscriberId };
        }

        [Theory]
        [InlineData(9301, HttpStatusCode.OK)]
        [InlineData(9302, HttpStatusCode.Accepted)]
        public void Posts_the_json_and_succeeds_on_200_and_202(int subscriberId, HttpStatusCode answer)
        {
            using var receiver = new Receiver(answer);
            var transmitter = CreateTransmitter(subscriberId, receiver.Url);

            Assert.True(transmitter.Transmit("{\"Event\":\"PANIC\"}", new ConcurrentDictionary<string, object>()));

            var request = receiver.Request.Result;
            Assert.Equal("POST", request.Method);
            Assert.Equal("application/json", request.ContentType);
            Assert.Equal("{\"Event\":\"PANIC\"}", request.Body);
        }

        [Fact]
        public void An_error_answer_throws_a_TransmitterException()
        {
            using var receiver = new Receiver(HttpStatusCode.InternalServerError);
            var transmitter = CreateTransmitter(9303, receiver.Url);

            var exception = Assert.Throws<TransmitterException>(() =>
                transmitter.Transmit("{}", new ConcurrentDictionary<string, object>()));
            Assert.IsType<WebException>(exception.InnerException);
        }

        [Fact]
        public void Without_a_url_nothing_is_sent_and_it_throws()
        {
            var transmitter = CreateTransmitter(9304, null);

            Assert.Throws<TransmitterException>(() => transmitter.Transmit("{}", new ConcurrentDictionary<string, object>()));
        }

        [Fact]
        public void Basic_authentication_sends_the_credentials_in_the_header()
        {
            using var receiver = new Receiver(HttpStatusCode.OK);
            EupSettings.Set(CallerName, 9305, "UserName", "eup");
            EupSettings.Set(CallerName, 9305, "Password", "secret");
            EupSettings.Set(CallerName, 9305, "AuthenticationType", "Basic");
            var transmitter = CreateTransmitter(9305, receiver.Url);

            Assert.True(transmitter.Transmit("{}", new ConcurrentDictionary<string, object>()));

            Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("eup:secret")), receiver.Request.Result.Authorization);
        }
    }
}
