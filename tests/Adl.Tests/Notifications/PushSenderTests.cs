using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Adl.Tests.Parsing;
using BL.Notifications;
using BL.Notifications.Push;
using Newtonsoft.Json.Linq;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Utilities;
using WeR.Infrastructure.Utilities.WebApi;
using Xunit;

namespace Adl.Tests.Notifications
{
    /// <summary>
    /// What the push senders send: FCM and APNS through the PushSharp stand-in (its outbox), Pushy over HTTP.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class PushSenderTests : IDisposable
    {
        private readonly string _outbox = Path.Combine(Path.GetTempPath(), "push-outbox-" + Guid.NewGuid().ToString("N"));
        private readonly List<IPushNotificationFeedbackDataBulk> _feedback = new();
        private readonly List<PushNotificationResponseActionItemDtoCollection> _tokenActions = new();
        private readonly PushNotificationConfiguration _configuration = new() { ServerKey = "server-key", Url = "http://127.0.0.1/fcm/send" };

        public PushSenderTests()
        {
            Environment.SetEnvironmentVariable("PushSharpOutbox", _outbox);
            var ioc = IocManager.Instance;
            ioc.RegisterType<IPushNotificationRecipient, PushNotificationRecipient>();
            ioc.RegisterType<IPushNotificationInputMessage, PushNotificationInputMessage>();
            ioc.RegisterType<IPushNotificationResult, PushNotificationResult>();
            ioc.RegisterType<IPushNotificationFeedbackData, PushNotificationFeedbackData>();
            ioc.RegisterType<IPushNotificationFeedbackDataBulk, PushNotificationFeedbackDataBulk>();
            ioc.RegisterType<IWebRequest, BasicWebRequest>();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("PushSharpOutbox", null);
            if (Directory.Exists(_outbox))
            {
                Directory.Delete(_outbox, true);
            }
        }

        private T Sender<T>(Func<IPushNotificationDataAccess, IPushNotificationResponseHandler, T> create, PushTypes pushType) where T : IPushNotificationSender
        {
            var dataAccess = Fake<IPushNotificationDataAccess>.Of(new()
            {
                ["LoadConfiguration"] = _ => _configuration,
                ["SetPushNotificationFeedback"] = a => { _feedback.Add((IPushNotificationFeedbackDataBulk)a[0]); return null; }
            });
            var responseHandler = Fake<IPushNotificationResponseHandler>.Of(new()
            {
                ["HandleTokenResponseActions"] = a => { _tokenActions.Add((PushNotificationResponseActionItemDtoCollection)a[1]); return null; }
            });
            var sender = create(dataAccess, responseHandler);
            sender.Init(new PushNotificationConfigurationLoaderParameters { PushType = pushType, ApplicationId = "app" });
            return sender;
        }

        private static PushNotificationInputParameters Input(string title, string body, params string[] tokens)
        {
            var input = new PushNotificationInputParameters();
            input.PushData.AddRecipients(tokens);
            input.Message.Title = title;
            input.Message.Boby = body;
            return input;
        }

        private List<JObject> Outbox(string service)
        {
            var file = Path.Combine(_outbox, service + ".jsonl");
            return File.Exists(file) ? File.ReadAllLines(file).Select(JObject.Parse).ToList() : new List<JObject>();
        }

        [Fact]
        public void AndroidMessageCarriesTheNotificationWithItsExtraValuesAndPriority()
        {
            var sender = Sender((d, h) => new PushNotificationSenderFcm(d, h), PushTypes.Fcm);
            var input = Input("Panic Alert!", "Help was called", "device-1");
            input.Message.SoundFile = "sos.mp3";
            input.Message.IrregularBodyValues = new Dictionary<string, string> { ["type"] = "PERS" };
            input.Message.Priority = PushNotificationInputMessagePriority.High;

            sender.Send(input);

            var sent = Assert.Single(Outbox("fcm"));
            Assert.Equal("device-1", (string)sent["to"]);
            Assert.Null(sent["registration_ids"]);
            Assert.Equal("high", (string)sent["priority"]);
            AssertJson(JObject.Parse("{'body':'Help was called','title':'Panic Alert!','sound':'sos.mp3','type':'PERS'}"), sent["notification"]);
        }

        [Fact]
        public void AndroidTokensThePushServiceNoLongerKnowsAreReportedAsFeedback()
        {
            Directory.CreateDirectory(_outbox);
            File.WriteAllText(Path.Combine(_outbox, "expired.txt"), "old-device\n");
            var sender = Sender((d, h) => new PushNotificationSenderFcm(d, h), PushTypes.Fcm);

            sender.Send(Input("t", "b", "old-device"), new PushNotificationSendingOperatingInstucationsDto { HandleFeedback = true });

            Assert.Empty(Outbox("fcm"));
            var feedback = Assert.Single(_feedback.SelectMany(o => o).Where(o => o != null));
            Assert.Equal("old-device", feedback.Token);
            Assert.Equal(PushTypes.Fcm, feedback.PushType);
        }

        [Fact]
        public void IphoneMessageGoesToValidTokensAndInvalidOnesAreToBeRemoved()
        {
            var certificate = Path.Combine(Path.GetTempPath(), "apns-" + Guid.NewGuid().ToString("N") + ".p12");
            File.WriteAllBytes(certificate, new byte[] { 1, 2, 3 });
            _configuration.Path = certificate;
            var sender = Sender((d, h) => new PushNotificationSenderApns(d, h), PushTypes.Iphone);

            try
            {
                sender.Send(Input("Battery Alert!", "Battery low", "ab12cd", "not a token"));
            }
            finally
            {
                File.Delete(certificate);
            }

            var sent = Assert.Single(Outbox("apns"));
            Assert.Equal("ab12cd", (string)sent["token"]);
            AssertJson(JObject.Parse("{'aps':{'alert':{'title':'Battery Alert!','body':'Battery low'}}}"), sent["payload"]);
            var actions = Assert.Single(_tokenActions);
            Assert.Equal(PushNotificationResponseActionEnum.None, actions.Single(o => o.Token == "ab12cd").Action);
            Assert.Equal(PushNotificationResponseActionEnum.Remove, actions.Single(o => o.Token == "not a token").Action);
        }

        [Fact]
        public void IphoneMessageWithoutContentIsSilent()
        {
            var certificate = Path.Combine(Path.GetTempPath(), "apns-" + Guid.NewGuid().ToString("N") + ".p12");
            File.WriteAllBytes(certificate, new byte[] { 1 });
            _configuration.Path = certificate;
            var sender = Sender((d, h) => new PushNotificationSenderApns(d, h), PushTypes.Iphone);

            sender.Send(Input(null, null, "ab12cd"));
            File.Delete(certificate);

            AssertJson(JObject.Parse("{'aps':{'content-available':1}}"), Assert.Single(Outbox("apns"))["payload"]);
        }

        [Theory]
        [InlineData("{\"success\":true,\"id\":\"5ea9b214b47cad768a35f13a\"}", PushNotificationResultTypeEnum.Success)]
        [InlineData("{\"error\":\"Invalid device token\"}", PushNotificationResultTypeEnum.Error)]
        public void PushyGetsTheMessagePostedWithItsKeyAndItsAnswerDecidesTheResult(string answer, PushNotificationResultTypeEnum expected)
        {
            var port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            string received = null, query = null, method = null;
            var serving = Task.Run(() =>
            {
                var context = listener.GetContext();
                method = context.Request.HttpMethod;
                query = context.Request.Url.Query;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    received = reader.ReadToEnd();
                }
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = expected == PushNotificationResultTypeEnum.Success ? 200 : 400;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            _configuration.Url = $"http://127.0.0.1:{port}/push?api_key={{0}}";
            var sender = Sender((d, h) => new PushNotificationSenderPushy(d, h, new WebRequestDispatcher()), PushTypes.Pushy);

            var result = sender.Send(Input("Smoke Alert!", "Smoke in Kitchen", "pushy-device"));
            serving.Wait(TimeSpan.FromSeconds(10));

            Assert.Equal(expected, result.ResponseType);
            Assert.Equal("POST", method);
            Assert.Equal("?api_key=server-key", query);
            AssertJson(JObject.Parse("{'to':'pushy-device','notification':{'body':'Smoke in Kitchen','title':'Smoke Alert!'},'data':{'':''}}"), JObject.Parse(received));
        }

        private static void AssertJson(JToken expected, JToken actual)
        {
            Assert.True(JToken.DeepEquals(expected, actual), actual?.ToString());
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
