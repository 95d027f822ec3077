using System;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Notification.Push;

namespace BL.Notifications.Push
{
	/// <summary>
	/// Default push notification sender
	/// </summary>
	/// <seealso cref="BL.Notifications.Push.PushNotificationSenderBase" />
	public class PushNotificationSenderDefault : PushNotificationSenderBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PushNotificationSenderDefault"/> class.
		/// </summary>
		/// <param name="pushNotificationDataAccess">The push notification data access.</param>
		/// <param name="notificationResponseHandler">The notification response handler.</param>
		public PushNotificationSenderDefault(IPushNotificationDataAccess pushNotificationDataAccess, IPushNotificationResponseHandler notificationResponseHandler)
			: base(pushNotificationDataAccess, notificationResponseHandler)
		{
		}

		/// <summary>
		/// Sends the internal.
		/// </summary>
		/// <param name="input">The input.</param>
		protected override IPushNotificationResult SendInternal(IPushNotificationInputParameters input, PushNotificationSendingOperatingInstucationsDto operatingInstucations)
		{
			// Sends nothing. It only logs the call and returns a freshly resolved result.
			Logger.Info(nameof(SendInternal), $"Push notification sender default called", null, null, string.Empty, PushType, ApplicationId, input, operatingInstucations);

			//Callling not in ctor because when we use resgister types IocManager already build container
			return IocManager.Instance.Resolve<IPushNotificationResult>();
		}

		/// <summary>
		/// Sets the configuration.
		/// </summary>
		/// <param name="loaderParameters">The loader parameters.</param>
		protected override void SetConfiguration(PushNotificationConfigurationLoaderParameters loaderParameters)
		{
			//Callling not in ctor because when we use resgister types IocManager already build container
			Configuration = IocManager.Instance.Resolve<IPushNotificationConfiguration>();
		}
	}
}
