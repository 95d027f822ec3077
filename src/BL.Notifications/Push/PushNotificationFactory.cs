/*
 * Routes push sends and feedback checks to a sender object picked for each identifier, creating
 * and initializing that sender on first use and reusing it afterwards. GetSender looks in the
 * cache and, on a miss, resolves a sender from the IoC container by the push type's name. If that
 * resolution throws, it falls back to the Adapter registration. It then calls Init with the
 * identifier's loader parameters and caches the sender.
 */
using LORRITOR.Zeus.Core.Model.Ioc;
using System.Collections.Concurrent;
using System.Linq;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Interfaces.Notification;
using Ioc = WeR.Infrastructure.Infrastructure.Ioc.IocManager;

namespace BL.Notifications.Push
{
    public class PushNotificationFactory : IPushNotificationFactory
    {
        private readonly ConcurrentBag<IPushNotificationSender> _sendersCache = new ConcurrentBag<IPushNotificationSender>();

        [MyBLCallInterceptor]
        public IPushNotificationResult Send(IPushNotificationSenderIdentifier senderIdentifier, IPushNotificationInputParameters input, PushNotificationSendingOperatingInstucationsDto operatingInstucations = null)
        {
            return GetSender(senderIdentifier).Send(input, operatingInstucations);
        }

        [MyBLCallInterceptor]
        public void CheckFeedback(IPushNotificationSenderIdentifier senderIdentifier, IPushFeedbackInputParameters input)
        {
            GetSender(senderIdentifier).CheckFeedback(input);
        }

        [MyBLCallInterceptor]
        private IPushNotificationSender GetSender(IPushNotificationSenderIdentifier senderIdentifier)
        {
            // The lock makes the lookup and the insert one step, so two concurrent callers with
            // the same identifier cannot both create and initialize a sender.
            lock (this)
            {
                // A cached sender is reused only when its own Equals returns true for the
                // identifier.
                var item = _sendersCache.FirstOrDefault(o => o.Equals(senderIdentifier));
                if (item == null)
                {
                    item = GetSenderInstance(senderIdentifier);
                    //init only one time
                    item.Init(senderIdentifier.ToLoaderParameters());
                    // Added only after Init, so every cached sender is already initialized.
                    _sendersCache.Add(item);
                }

                return item;
            }
        }

        [MyBLCallInterceptor]
        private IPushNotificationSender GetSenderInstance(IPushNotificationSenderIdentifier senderIdentifier)
        {
            try
            {
                return Ioc.Instance.Resolve<IPushNotificationSender>(senderIdentifier.PushType.ToString());
            }
            catch
            {
                return Ioc.Instance.Resolve<IPushNotificationSender>(WeR.Infrastructure.Entites.PushTypes.Adapter.ToString());
            }
        }
    }
}
