// Stand-in for PushSharp (not served).
namespace PushSharp.Google
{
    public enum GcmNotificationPriority
    {
        Normal = 5,
        High = 10
    }
}
