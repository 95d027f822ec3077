// Stand-in for PushSharp (not served): how to reach Firebase Cloud Messaging.
namespace PushSharp.Google
{
    public class GcmConfiguration
    {
        public GcmConfiguration(string senderAuthToken)
        {
            SenderAuthToken = senderAuthToken;
            GcmUrl = "https://fcm.googleapis.com/fcm/send";
        }

        public string SenderAuthToken { get; }
        public string GcmUrl { get; set; }
    }
}
