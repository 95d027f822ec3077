/*
 * Sends push notifications and feedback checks to mobile devices registered against panels. Push
 * tokens come from the device data manager. They are wrapped, together with a sender identifier,
 * in objects resolved from the IoC container on each call, and then handed to the push
 * notification factory. Group sends and feedback checks target a range of panel ids. Alerts target
 * the devices of one panel, keep those whose users' settings include the Alert method, and send a
 * separate message to each. Push token registration is passed straight to the notifications data
 * access.
 */
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Notification;
using WeR.Infrastructure.Interfaces.Notification.Filter;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.HighPerformance.OpenAccess;
using WeR.Infrastructure.Enums;

namespace BL.Notifications {
    public class PushNotificationHandler : IPushNotificationHandler {

        private readonly INotificationsDataAccess _notificationsDataAccess;
        private readonly IDevicesDataManagerAdl _devicesDataManagerAdl;
        private readonly IPushNotificationFactory _pushNotificationFactory;
        private readonly INotificationsFilter _notificationsFilter;
        private readonly IPushNotificationInputMessageBuilderFactory _messageBuilderFactory;

        public PushNotificationHandler(INotificationsDataAccess notificationsDataAccess, IDevicesDataManagerAdl devicesDataManagerAdl, IPushNotificationFactory pushNotificationFactory, INotificationsFilter notificationsFilter, IPushNotificationInputMessageBuilderFactory messageBuilderFactory)
        {
            _notificationsDataAccess = notificationsDataAccess;
            _devicesDataManagerAdl = devicesDataManagerAdl;
            _pushNotificationFactory = pushNotificationFactory;
            _notificationsFilter = notificationsFilter;
            _messageBuilderFactory = messageBuilderFactory;
        }

        public void SetPushToken(int userId, PushNotificationDataDto pushNotificationData,ContextMetaDataDto deviceMetaData) {
            _notificationsDataAccess.SetPushToken(userId, pushNotificationData,deviceMetaData);
        }

        /// <summary>
        /// Only devices whose PushTimingInfo.CanRun() returns true are kept. Their tokens go into
        /// one list, so a single Send call covers the whole panel range.
        /// </summary>
        public void SendPushPushNotificationToPanelGroup(string applicationId, PushTypes pushType, int startPanelId, int endPanelId) {
            var recipients = _devicesDataManagerAdl.GetMobileApplicationsPushData(applicationId, pushType, startPanelId, endPanelId).Where(o => o.PushTimingInfo.CanRun()).Select(o => o.PushToken).ToList();
            SendPushPushNotificationToPanels(applicationId, pushType, recipients);
        }

        private void SendPushPushNotificationToPanels(string applicationId, PushTypes pushType, List<string> recipients) {
            // An empty recipient list makes no call to the factory and resolves no sender objects.
            if (recipients.Any()) {
                // ApplicationId and PushType are set on the resolved identifier before the factory
                // uses it.
                var senderIdentifier =  IocManager.Instance.Resolve<IPushNotificationSenderIdentifier>();
                senderIdentifier.ApplicationId = applicationId;
                senderIdentifier.PushType = pushType;

                var inputParams =  IocManager.Instance.Resolve<IPushNotificationInputParameters>();
                inputParams.PushData.AddRecipients(recipients);
                inputParams.PushData.RecipientType = PushNotificationRecipientTypeEnum.Token;

                PushNotificationSendingOperatingInstucationsDto sendingInstructions;
                if (pushType == PushTypes.AppleFeedbackService) { //Always check feedback here, just because once it was requested only for one user (panel username)
                    sendingInstructions = new PushNotificationSendingOperatingInstucationsDto() { HandleFeedback = true };
                } else {
                    // Every push type other than AppleFeedbackService passes null sending
                    // instructions to Send.
                    sendingInstructions = null;
                }

                _pushNotificationFactory.Send(senderIdentifier, inputParams, sendingInstructions);
            }
        }

        /// <summary>
        /// Both panel ids must be given to limit the check to a range. If either is null, PushData
        /// is set to null and CheckFeedback runs without a recipient list.
        /// </summary>
        public void GetPushNotificationFeedback(string applicationId, PushTypes pushType, int? startPanelId = null, int? endPanelId = null) {
            var senderIdentifier =  IocManager.Instance.Resolve<IPushNotificationSenderIdentifier>();
            senderIdentifier.ApplicationId = applicationId;
            senderIdentifier.PushType = pushType;

            // isEmpty stays false on the null-range path. So only a range that returns no devices
            // skips the factory call.
            bool isEmpty = false;
            var inputParams =  IocManager.Instance.Resolve<IPushFeedbackInputParameters>();
            if (startPanelId != null && endPanelId != null) {
                var usersPushData = _devicesDataManagerAdl.GetMobileApplicationsPushData(applicationId, pushType, startPanelId.Value, endPanelId.Value);
                // Unlike the group send, these tokens are not filtered by PushTimingInfo.
                isEmpty = !usersPushData.Any(); 
                if (!isEmpty) { 
                    var recipients = usersPushData.Select(o => o.PushToken).ToList();
                    inputParams.PushData.AddRecipients(recipients);
                    inputParams.PushData.RecipientType = PushNotificationRecipientTypeEnum.Token;
                }
            } else {
                inputParams.PushData = null;
            }

            if (!isEmpty) {
                _pushNotificationFactory.CheckFeedback(senderIdentifier, inputParams);
            }
        }

        public void SendPushNotificationAlert(PushAlertMessageInputParametersDto inputParameters) {
            // An alert with no message or no specific event is dropped with no error: there is no
            // device lookup and no send.
            if (inputParameters.AlertMsg != null && inputParameters.AlertMsg.SpecificEvent != null) {
                var usersPushData = _devicesDataManagerAdl.GetMobileApplicationsPushDataWithUsersForPanel(inputParameters.PanelId);
                // Example: if a panel has three devices and only the first user's settings include
                // Alert for this event, only that device gets a message.
                usersPushData = FilterUsersForNotification(usersPushData, inputParameters.AlertMsg.SpecificEvent.ehcpEvent);
                // Each device gets its own Send and its own built message. The application id and
                // push type come from the device record, not from the caller.
                foreach (var o in usersPushData) {
                    var senderIdentifier =  IocManager.Instance.Resolve<IPushNotificationSenderIdentifier>();
                    senderIdentifier.ApplicationId = o.ApplicationType;
                    senderIdentifier.PushType = o.PushType;

                    var inputParams =  IocManager.Instance.Resolve<IPushNotificationInputParameters>();
                    inputParams.PushData.AddRecipient(o.PushToken);
                    inputParams.PushData.RecipientType = PushNotificationRecipientTypeEnum.Token;
                    inputParams.Message = BuildPushMessage(o, inputParameters);
                    _pushNotificationFactory.Send(senderIdentifier, inputParams);
                }
            }
        }

        /// <summary>
        /// Queries the notifications filter once per device entry, using its user id, panel id and
        /// the event type. Entries that share a user are each checked separately. The result is a
        /// new list that keeps the input order.
        /// </summary>
        private List<IMobileApplicationPushDataWithUserData> FilterUsersForNotification(List<IMobileApplicationPushDataWithUserData> usersPushData, WeR.Infrastructure.Enums.AdlEventModel.EHCP_EVENT eventType) {
            var usersWhoAllowNotifications = usersPushData.Where(mobileApplicationPushDataWithUserData => _notificationsFilter.GetNotificationMethodsFor(mobileApplicationPushDataWithUserData.UserId, mobileApplicationPushDataWithUserData.PanelId, eventType).Contains(NotificationMethodTypesEnum.Alert)).ToList();
            return usersWhoAllowNotifications;
        }

        /// <summary>
        /// Combines the per-device data and the alert fields into one builder input. EventType is
        /// read from AlertMsg.SpecificEvent, which SendPushNotificationAlert has already checked
        /// for null.
        /// </summary>
        private IPushNotificationInputMessage BuildPushMessage(IMobileApplicationPushDataWithUserData userPushData, PushAlertMessageInputParametersDto inputParameters) {

            var pushMessageInput=new PushNotificationInputMessageBuilderInput() {
                UserPushData = userPushData,
                EventType = inputParameters.AlertMsg.SpecificEvent.ehcpEvent,
                MessageBodyFromSms = inputParameters.MessageBody,
                AlertIdDb= inputParameters.AlertIdDb,
                AlertMsg= inputParameters.AlertMsg,
                DeviceLabel= inputParameters.DeviceLabel
            };

            return _messageBuilderFactory.Build(pushMessageInput);
        }
    }
}
