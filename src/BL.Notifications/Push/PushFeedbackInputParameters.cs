/*
 * Holds a push notification recipient that is resolved from the IoC container whenever a new
 * instance is constructed.
 */
using PostSharp.Aspects;
using WeR.Infrastructure.RepositoriesInterfaces;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.Notifications.Push;

public class PushFeedbackInputParameters : IPushFeedbackInputParameters
{
    public PushFeedbackInputParameters()
    {
        // Each construction calls the container again, so whether instances share one recipient
        // depends on its registration.
        PushData = IocManager.Instance.Resolve<IPushNotificationRecipient>();
    }

    private IPushNotificationRecipient _pushData;
    [ReplaceWithEmpty]
    public IPushNotificationRecipient PushData
    {
        get => _pushData;
        set => _pushData = value;
    }
}
