using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;

namespace BL.Notifications.Push.Builder
{
    public class PushNotificationInputMessageBuilderEventFactory : IPushNotificationInputMessageBuilderEventFactory
    {
        private readonly List<IPushNotificationInputMessageBuilderEvent> _allEventHandlers;

        /// <summary>
        /// Handlers are resolved once, when the factory is created. Handlers registered later are
        /// not seen by this instance.
        /// </summary>
        public PushNotificationInputMessageBuilderEventFactory()
        {
            // Resolve all IPushNotificationInputMessageBuilderEvent actions from the IoC container
            _allEventHandlers = IocManager.Instance.ResolveAll<IPushNotificationInputMessageBuilderEvent>().ToList();
        }

        // Returns the event handler that can handle the given input
        public IPushNotificationInputMessageBuilderEvent GetMessageBuilderEvent(PushNotificationInputMessageBuilderInput input)
        {
            // Find the first event handler that can handle the input
            var messageBuilderEvent = _allEventHandlers.FirstOrDefault(o => o.CanHandle(input));

            // Null when no handler matches. If several handlers match, the first in resolution
            // order wins.
            return messageBuilderEvent;
        }
    }
}
