// Stand-in for PushSharp (not served): APNS's feedback service, which reports the device tokens that no longer
// take notifications. The stand-in reports the tokens listed in the outbox's expired.txt, with the file's time.
namespace PushSharp.Apple
{
    public class FeedbackService
    {
        public delegate void FeedbackReceivedDelegate(string deviceToken, DateTime timestamp);

        public event FeedbackReceivedDelegate FeedbackReceived;

        public FeedbackService(ApnsConfiguration configuration)
        {
            Configuration = configuration;
        }

        public ApnsConfiguration Configuration { get; }

        public void Check()
        {
            var since = PushSharp.Core.PushOutbox.ExpiredSince();
            foreach (var token in PushSharp.Core.PushOutbox.ExpiredTokens())
            {
                FeedbackReceived?.Invoke(token, since);
            }
        }
    }
}
