/*
 * Turns incoming alert payloads into IAlertMsg objects. Each public builder resolves a fresh
 * IAlertMsg from the IoC container and fills its header fields from the payload. It then builds
 * the SpecificEvent: alert text or group type picks an EHCP_EVENT code, and that code decides
 * which event interface is resolved and filled. Panel accounts and device labels come from the
 * data manager held in the field. Codes with no matching case leave SpecificEvent null, and the
 * real-time processing payload skips all of this by handing back its own message.
 */
using System;
using System.Collections.Generic;
using LORRITOR.Zeus.Core.Model;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Panel;


namespace BL.Notifications.AlertMessageConsumer
{
    class AlertMsgBuilder
    {
        /// <summary>
        /// Resolved once when the builder is created and shared by every Create method for account
        /// and device lookups.
        /// </summary>
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl =
            IocManager.Instance.Resolve<IPanelsDataManagerAdl>();

      
        /// <summary>
        /// Exact, case-sensitive match on the alert text. Unknown text and null both fall to
        /// ALARM_GENERAL, which neither GenerateSpecificEvent overload builds, so such alerts end
        /// up with a null SpecificEvent.
        /// </summary>
        private EHCP_EVENT GetEhcpEventCodeFromAlertText(string alertText)
        {
            switch (alertText)
            {
                case "USER_REQUESTED_PHOTO_IN_SERVER":
                    return EHCP_EVENT.USER_REQUESTED_PHOTO_IN_SERVER;
                case "ALARM_PHOTO_IN_SERVER":
                    return EHCP_EVENT.ALARM_PHOTO_IN_SERVER;

                case "E_ALERT_TYPE_COMMUNICATION_FAULT":
                    return EHCP_EVENT.CENTER_COMM_FAULT;

                case "E_ALERT_TYPE_COMMUNICATION_FAULT_RST":
                    return EHCP_EVENT.CENTER_COMM_FAULT_RST;

                case "PUSH_CONFIG_FAILED":
                    return EHCP_EVENT.PUSH_CONFIG_FAILED;

                case "E_NEW_ALERT_CONFIGURATION_SENT_TO_PANEL":
                    return EHCP_EVENT.NEW_ALERT_CONFIGURATION_SENT_TO_PANEL;
                case "RETRIES_FAILED_EMAIL":
                    return EHCP_EVENT.RETRIES_FAILED_EMAIL;
                case "RETRIES_FAILED_SMS":
                    return EHCP_EVENT.RETRIES_FAILED_SMS;

                default:
                    return EHCP_EVENT.ALARM_GENERAL;



            }
        }

        /// <summary>
        /// How data is read depends on the code. It is ignored for the communication and
        /// configuration codes, cast to string as the failed destination for the two retry codes,
        /// and cast to List&lt;string&gt; as photo links for the two photo codes. A different
        /// runtime type for those codes throws InvalidCastException, and any other code returns
        /// null.
        /// </summary>
        private IEHCP_EVENT_MESSAGE GenerateSpecificEvent(EHCP_EVENT ehcpEvent, object data, int deviceId)
        {
            IEHCP_EVENT_MESSAGE result;
            switch (ehcpEvent)
            {
                case EHCP_EVENT.CENTER_COMM_FAULT:
                case EHCP_EVENT.CENTER_COMM_FAULT_RST:
                case EHCP_EVENT.PUSH_CONFIG_FAILED:
                case EHCP_EVENT.NEW_ALERT_CONFIGURATION_SENT_TO_PANEL:
                    result = IocManager.Instance.Resolve<IEHCP_EVENT_MESSAGE>();
                    result.deviceNumber = deviceId;
                    result.ehcpEvent = ehcpEvent;
                    break;

                case EHCP_EVENT.RETRIES_FAILED_EMAIL:
                    var retriesEmail = IocManager.Instance.Resolve<IEHCP_EVENT_EMAIL_NOTIFICATION_FAILED>();
                    retriesEmail.deviceNumber = deviceId;
                    retriesEmail.ehcpEvent = ehcpEvent;
                    retriesEmail.Destination = (string)data;
                    result = retriesEmail;
                    break;
                case EHCP_EVENT.RETRIES_FAILED_SMS:
                    var retriesSms = IocManager.Instance.Resolve<IEHCP_EVENT_SMS_NOTIFICATION_FAILED>();
                    retriesSms.deviceNumber = deviceId;
                    retriesSms.ehcpEvent = ehcpEvent;
                    retriesSms.Destination = (string)data;
                    result = retriesSms;
                    break;
                case EHCP_EVENT.USER_REQUESTED_PHOTO_IN_SERVER:
                    var userRequest = IocManager.Instance.Resolve<IEHCP_EVENT_USER_REQUESTED_PHOTO_IN_SERVER>();
                    userRequest.deviceNumber = deviceId;
                    userRequest.ehcpEvent = ehcpEvent;
                    userRequest.Links = (List<string>)data;

                    result = userRequest;
                    break;

                case EHCP_EVENT.ALARM_PHOTO_IN_SERVER:
                    var alarmPhoto = IocManager.Instance.Resolve<IEHCP_EVENT_ALARM_PHOTO_IN_SERVER>();
                    alarmPhoto.deviceNumber = deviceId;
                    alarmPhoto.ehcpEvent = ehcpEvent;
                    alarmPhoto.Links = (List<string>)data;
                    result = alarmPhoto;
                    break;
                default:
                    result = null;
                    break;
            }
            return result;

        }

        /// <summary>
        /// Only the three manual report codes get an object, with the code and free-text
        /// description set and no device number; every other code returns null.
        /// </summary>
        private IEHCP_EVENT_MESSAGE GenerateSpecificEvent(EHCP_EVENT ehcpEvent, string description)
        {
            IEHCP_EVENT_MANUAL result;
            switch (ehcpEvent)
            {
                case EHCP_EVENT.SICK_REPORTED:
                    result = IocManager.Instance.Resolve<IEHCP_EVENT_SICK>();
                    break;
                case EHCP_EVENT.TECH_DEVICE_REPORTED:
                    result = IocManager.Instance.Resolve<IEHCP_EVENT_TECH_DEVICE>();
                    break;
                case EHCP_EVENT.TECH_GENERAL_REPORTED:
                    result = IocManager.Instance.Resolve<IEHCP_EVENT_TECH_GENERAL>();
                    break;
                default:
                    result = null;
                    break;
            }

            // The default case leaves result null, and setting fields on it would throw.
            if (result != null)
            {
                result.ehcpEvent = ehcpEvent;
                result.Description = description;
            }


            return result;

        }

        /// <summary>
        /// Builds an ALERT_SERVER message. The wrapped links text is flattened into a list for the
        /// event data, and the label lookup runs last because it reads the SpecificEvent built just
        /// before it.
        /// </summary>
        public IAlertMsg CreateAlertMessage(IAlertVideoServerMessagePayload payload, DateTime panelDateTime, string alertText, string links, int deviceId)
        {

            // Strips the wrapper tags and turns each closing string tag into a comma, e.g.
            // "<Links><string>a</string><string>b</string></Links>" becomes "a,b,".
            var linksA = links.Replace("<Links>", "").Replace("</Links>", "").Replace("<string>", "").Replace("</string>", ",");
            // Drops the trailing comma so "a,b," splits into ["a","b"]; an empty links string
            // stays empty and splits into one empty entry.
            if (linksA.Length > 0) linksA = linksA.Remove(linksA.Length - 1);
            EHCP_EVENT eventCode = GetEhcpEventCodeFromAlertText(alertText);
            IAlertMsg retAlertMsg = IocManager.Instance.Resolve<IAlertMsg>();
            retAlertMsg.panelAccount = payload.Account;
            retAlertMsg.EventType = EVENT_TYPE.ALERT_SERVER;
            retAlertMsg.CreateDate = panelDateTime;
            retAlertMsg.SpecificEvent = GenerateSpecificEvent(eventCode, new List<string>(linksA.Split(',')), deviceId);

            // Each call gets a new random id, so the same payload built twice yields two distinct
            // AlertRawId values.
            retAlertMsg.AlertRawId = Guid.NewGuid();
            // Any failure in the lookup is swallowed, so the message is still returned, just
            // without a label. This includes a null SpecificEvent from an unmapped code or a null
            // label on the found device.
            try
            {
                // PanelId and DeviceType are read from the resolved message as it stands; this
                // method assigns neither.
                var panelObj = _panelsDataManagerAdl.GetDeviceDetails(retAlertMsg.PanelId,
                    retAlertMsg.SpecificEvent.deviceNumber, (int)retAlertMsg.DeviceType.GetDeviceFamily());
                if (panelObj != null)
                    retAlertMsg.DeviceLabel = panelObj.DeviceLabel.Trim();
            }
            catch (Exception)
            {
                retAlertMsg.DeviceLabel = null;
                // ignored
            }
            return retAlertMsg;

        }

        /// <summary>
        /// Builds an EVENT_SERVER message from a server alert payload. The text picks the code,
        /// sSvrt is passed as the event data, and the account is looked up from iCpId. The four
        /// panel and server time stamps are copied across.
        /// </summary>
        public IAlertMsg CreateEventMessage(IAlertServerMessagePayload payload)
        {
            EHCP_EVENT eventCode = GetEhcpEventCodeFromAlertText(payload.sAlertTxt);
            IAlertMsg retAlertMsg = IocManager.Instance.Resolve<IAlertMsg>();
            retAlertMsg.EventType = EVENT_TYPE.EVENT_SERVER;
            retAlertMsg.CreateDate = payload.dAlrtDt;
            retAlertMsg.panelAccount = _panelsDataManagerAdl.GetPanelAccountByCpId(payload.iCpId);
            retAlertMsg.SpecificEvent = GenerateSpecificEvent(eventCode, payload.sSvrt, 0);//dont have this data

            retAlertMsg.PanelUtcTime = payload.PanelUtcTime;
            retAlertMsg.PanelTime = payload.PanelTime;
            retAlertMsg.ServerUtcTime = payload.ServerUtcTime;
            retAlertMsg.ServerTime = payload.ServerTime;
            retAlertMsg.AlertRawId = Guid.NewGuid();

            // Only this builder marks the message SINGLE_COMM; the others leave the field as
            // resolved.
            retAlertMsg.DualCommunicationStatusType = DualCommunicationStatusTypes.SINGLE_COMM;
            return retAlertMsg;

        }

        /// <summary>
        /// Builds an EVENT_SERVER message for manually reported alerts, where the group type picks
        /// the code and the alert text becomes the description.
        /// </summary>
        public IAlertMsg CreateEventMessage(IAlertManualMessagePayload payload)
        {
            var sentType = (ManualAlertType)payload.eAlrtGroupType;
            // Starts as ALARM_GENERAL, so a group type with no case below keeps it, and the string
            // overload then gives a null SpecificEvent.
            EHCP_EVENT eventCode = EHCP_EVENT.ALARM_GENERAL;
            switch (sentType)
            {
                case ManualAlertType.Sick:
                    eventCode = EHCP_EVENT.SICK_REPORTED;
                    break;
                case ManualAlertType.TechGeneral:
                    eventCode = EHCP_EVENT.TECH_GENERAL_REPORTED;
                    break;
                case ManualAlertType.TechDevice:
                    eventCode = EHCP_EVENT.TECH_DEVICE_REPORTED;
                    break;


            }
            // The account is looked up before the message is resolved, so a lookup failure throws
            // before any message is built.
            var PanelAccount = _panelsDataManagerAdl.GetPanelAccountByCpId(payload.iCpId);


            IAlertMsg retAlertMsg = IocManager.Instance.Resolve<IAlertMsg>();
            retAlertMsg.EventType = EVENT_TYPE.EVENT_SERVER;
            retAlertMsg.CreateDate = payload.dAlrtDt;
            retAlertMsg.panelAccount = PanelAccount;
            retAlertMsg.SpecificEvent = GenerateSpecificEvent(eventCode, payload.sAlertTxt);//we have description type text


            retAlertMsg.PanelUtcTime = payload.PanelUtcTime;
            retAlertMsg.PanelTime = payload.PanelTime;
            retAlertMsg.ServerUtcTime = payload.ServerUtcTime;
            retAlertMsg.ServerTime = payload.ServerTime;
            retAlertMsg.AlertRawId = Guid.NewGuid();

            return retAlertMsg;

        }



        /// <summary>
        /// Passes the payload's ready-made message straight through, with no new AlertRawId or
        /// other field set here.
        /// </summary>
        public IAlertMsg CreateEventMessage(IAlertRtProcServerMessagePayload payload)
        {
            return payload.HealthCareEventsMessage;
        }
    }
}
