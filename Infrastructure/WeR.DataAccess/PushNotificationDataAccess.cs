using System;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Notification.Push;

namespace WeR.DataAccess
{
    public class PushNotificationDataAccess : IPushNotificationDataAccess
    {
        public IPushNotificationConfiguration LoadConfiguration(PushNotificationConfigurationLoaderParameters loaderParameters) => throw new NotImplementedException();
        public void SetPushNotificationFeedback(IPushNotificationFeedbackDataBulk feedbackDataBulk) => throw new NotImplementedException();
    }
}
