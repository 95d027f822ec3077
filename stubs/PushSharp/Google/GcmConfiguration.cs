// Stand-in for PushSharp (not served): how to reach Firebase Cloud Messaging (the URL comes from the push configuration).
namespace PushSharp.Google
{
    public class GcmConfiguration
    {
        public GcmConfiguration(string senderAuthToken)
        {
            SenderAuthToken = senderAuthToken;
        }

        public string SenderAuthToken { get; }
        public string GcmUrl { get; set; }
    }
}
