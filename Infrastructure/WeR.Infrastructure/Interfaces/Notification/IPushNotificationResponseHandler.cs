using WeR.Infrastructure.Entites;

namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// Acts on what a push service answered for each token (remove it, delay it).
    /// </summary>
    public interface IPushNotificationResponseHandler
    {
        void HandleTokenResponseActions(PushTypes pushType, PushNotificationResponseActionItemDtoCollection tokenActions);
    }
}
