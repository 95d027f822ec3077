using PostSharp.Aspects;
using ElraRa.Infrastructure.RepositoriesInterfaces;
using ElraRa.Infrastructure.Interfaces.Notification;
using ElraRa.Infrastructure.Infrastructure.Ioc;

namespace BL.Notifications.Push;

public class PushFeedbackInputParameters : IPushFeedbackInputParameters
{
    public PushFeedbackInputParameters()
    {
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
