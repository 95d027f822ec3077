/*
 * Picks, for each input, the highest-priority registered builder that accepts it and returns that
 * builder's message.
 */
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderFactory : IPushNotificationInputMessageBuilderFactory
    {
        private readonly List<IPushNotificationInputMessageBuilder> _messageBuilders = new List<IPushNotificationInputMessageBuilder>();

        public PushNotificationInputMessageBuilderFactory()
        {
            // Builders are resolved once, here; any registered after construction are never
            // considered.
            _messageBuilders.AddRange(IocManager.Instance.ResolveAll<IPushNotificationInputMessageBuilder>());
        }

        public IPushNotificationInputMessage Build(PushNotificationInputMessageBuilderInput input)
        {
            // First throws if no builder can handle the input; among matches with priorities 1 and
            // 5, the 5 wins, and equal priorities keep resolution order.
            return _messageBuilders.Where(o => o.CanHandle(input)).OrderByDescending(o => o.Priority).First().Build(input);
        }
    }
}
