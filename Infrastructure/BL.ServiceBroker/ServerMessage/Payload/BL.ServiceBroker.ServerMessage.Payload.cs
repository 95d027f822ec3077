// Types of BL.ServiceBroker.ServerMessage.Payload that nothing but a CoreIocInstaller registration names.
using LORRITOR.Bumblebee.Events;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Entites;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Parsing;
using WeR.Infrastructure.Interfaces.ServerEvent;

namespace BL.ServiceBroker.ServerMessage.Payload
{
    /// <summary>
    /// Declares no members, and neither do CaregiverGroups, CommandSendingToPanel, HeartBeat,
    /// PanelCommandManager, Postponed and the three PushConfig payloads below.
    /// </summary>
    public class ActivitiesByteServerMessagePayload : IActivitiesByteServerMessagePayload
    {
    }

    /// <summary>
    /// Carries a batch of activities for one panel, which is identified by both PanelId and
    /// PanelSerial.
    /// </summary>
    public class ActivitiesServerMessagePayload : IActivitiesServerMessagePayload
    {
        public int PanelId { get; set; }
        public string PanelSerial { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new payload can be added to without a null check unless
        /// the list is later set to null.
        /// </summary>
        public List<IActivitiesServerMessagePayloadSingleActivity> Activities { get; set; } = new List<IActivitiesServerMessagePayloadSingleActivity>();
        /// <summary>
        /// If this is null when a message arrives, ConsumerListener creates it with the message
        /// header's MessageType. In either case ConsumerListener copies the message header's
        /// RetryCount into it before the consumers run, as it does for every payload's Header.
        /// </summary>
        public ServerMessageHeader Header { get; set; }
    }

    public class ActivitiesServerMessagePayloadSingleActivity : IActivitiesServerMessagePayloadSingleActivity
    {
        public int Order { get; set; }
        public int DeviceTypeId { get; set; }
        public int PanelDeviceId { get; set; }
        public int SigId { get; set; }
        public double Temperature { get; set; }
        /// <summary>
        /// Nullable, so an activity may arrive without a date and readers must allow for null.
        /// </summary>
        public DateTime? ActivityDate { get; set; }
    }

    public class AlertByteServerMessagePayload : IAlertByteServerMessagePayload
    {
        public string Account { get; set; }
        public DateTime PanelUtcTime { get; set; }
        public string OriginalMessage { get; set; }
        /// <summary>
        /// The parser's input for the event, carried next to the raw OriginalMessage text.
        /// </summary>
        public EventMessageParserInputDto Event { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Every time comes as a plain and a Utc pair. The DateTime fields are not nullable, so an
    /// unset one reads as DateTime.MinValue.
    /// </summary>
    public class AlertManualMessagePayload : IAlertManualMessagePayload
    {
        public int iCpId { get; set; }
        public int eAlrtGroupType { get; set; }
        public string sAlertTxt { get; set; }
        public int iAlertState { get; set; }
        public DateTime dAlrtDt { get; set; }
        public string param1 { get; set; }
        public string param2 { get; set; }
        public int installId { get; set; }
        public DateTime PanelTime { get; set; }
        public DateTime PanelUtcTime { get; set; }
        public DateTime ServerTime { get; set; }
        public DateTime ServerUtcTime { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class AlertRtProcServerMessagePayload : IAlertRtProcServerMessagePayload
    {
        public int iCpId { get; set; }
        public int iDevId { get; set; }
        public DateTime dTime { get; set; }
        public DateTime dLogTime { get; set; }
        /// <summary>
        /// iType is a string here, unlike the int fields around it.
        /// </summary>
        public string iType { get; set; }
        public int iState { get; set; }
        public string originalMsg { get; set; }
        public int iParam1 { get; set; }
        public int iParam2 { get; set; }
        public int iParam3 { get; set; }
        public int iParam4 { get; set; }
        public int iParam5 { get; set; }
        /// <summary>
        /// Carried next to the raw originalMsg and the five int parameters.
        /// </summary>
        public IAlertMsg HealthCareEventsMessage { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// The widest alert payload. bSendSms, bSendMail and bSetBypass are false when a sender leaves
    /// them unset, and the times default to DateTime.MinValue.
    /// </summary>
    public class AlertServerMessagePayload : IAlertServerMessagePayload
    {
        public int iCpId { get; set; }
        public int eAlrtGroupType { get; set; }
        public int eAlrtSubType { get; set; }
        public string sAlertTxt { get; set; }
        public int iAlertState { get; set; }
        public DateTime dAlrtDt { get; set; }
        public string sDeviceLabel { get; set; }
        public int iDvRoomId { get; set; }
        public string sSvrt { get; set; }
        public string sMsgPrm { get; set; }
        public bool bSendSms { get; set; }
        public bool bSendMail { get; set; }
        public bool bSetBypass { get; set; }
        public string sAlrtInfo { get; set; }
        public int deviceFamily { get; set; }
        public string genericParam { get; set; }
        public DateTime PanelTime { get; set; }
        public DateTime PanelUtcTime { get; set; }
        public DateTime ServerTime { get; set; }
        public DateTime ServerUtcTime { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Carries only an account and the header.
    /// </summary>
    public class AlertVideoServerMessagePayload : IAlertVideoServerMessagePayload
    {
        public string Account { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Describes two ranges, one of panel ids and one of activity ids, each given by its start and
    /// end, along with a process id and a task id.
    /// </summary>
    public class AnalyzerPanelGroupsServerMessagePayload : IAnalyzerPanelGroupsServerMessagePayload
    {
        public int ProcessId { get; set; }
        public int StartPanelId { get; set; }
        public int EndPanelId { get; set; }
        public int StartActivityId { get; set; }
        public int EndActivityId { get; set; }
        public int TaskId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class CaregiverGroupsServerMessagePayload : ICaregiverGroupsServerMessagePayload
    {
    }

    public class CommandSendingToPanelMessagePayload : ICommandSendingToPanelMessagePayload
    {
    }

    public class EupBumblebeeServerMessagePayload : IEupBumblebeeServerMessagePayload
    {
        public EventsMessage BumblebeeEventsMessage { get; set; }
        public int PanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Identifies the target by both AccountId and PanelId, and carries the event code as a string
    /// next to the health-care message.
    /// </summary>
    public class EupHealthCareServerMessagePayload : IEupHealthCareServerMessagePayload
    {
        public string EventCode { get; set; }
        public int AccountId { get; set; }
        public IAlertMsg HealthCareEventsMessage { get; set; }
        public int PanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class HeartBeatServerMessagePayload : IHeartBeatServerMessagePayload
    {
    }

    public class KafkaMessageServerMessagePayload : IKafkaMessageServerMessagePayload
    {
        /// <summary>
        /// KafkaMessage and PersMessage payloads have the same shape, a single message string, but
        /// they are distinct types.
        /// </summary>
        public string Message { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Uses enum types for the alert group and subtype, where AlertServerMessagePayload keeps those
    /// values as ints.
    /// </summary>
    public class NotificationMessagePayload : INotificationMessagePayload
    {
        public NotificationTypes NotificationType { get; set; }
        public int CpId { get; set; }
        public eAlertGroupType AlrtGroupType { get; set; }
        public E_AlertType AlrtSubType { get; set; }
        public DateTime AlertDateTime { get; set; }
        public string Severity { get; set; }
        public string GenericParam { get; set; }
        public string DeviceLabel { get; set; }
        /// <summary>
        /// An int that defaults to zero when the sender leaves it unset.
        /// </summary>
        public int AlertIdDb { get; set; }
        public IAlertMsg AlertMsg { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class PanelCommandManagerServerMessagePayload : IPanelCommandManagerServerMessagePayload
    {
    }

    /// <summary>
    /// Pairs a group type with a panel id range given by its two ends.
    /// </summary>
    public class PanelGroupsServerMessagePayload : IPanelGroupsServerMessagePayload
    {
        public PanelGroupsPayloadTypesEnum GroupType { get; set; }
        public int StartPanelId { get; set; }
        public int EndPanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class PanelInformationRecordsByteServerMessagePayload : IPanelInformationRecordsByteServerMessagePayload
    {
        /// <summary>
        /// Raw bytes whose format nothing here enforces; Data stays null until it is set.
        /// </summary>
        public byte[] Data { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class PersMessageServerMessagePayload : IPersMessageServerMessagePayload
    {
        public string Message { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class PostponedServerMessagePayload : IPostponedServerMessagePayload
    {
    }

    public class PushConfigFileGenerationServerMessagePayload : IPushConfigFileGenerationServerMessagePayload
    {
    }

    public class PushConfigPanelGroupsServerMessagePayload : IPushConfigPanelGroupsServerMessagePayload
    {
    }

    public class PushConfigPanelStateServerMessagePayload : IPushConfigPanelStateServerMessagePayload
    {
    }

    /// <summary>
    /// The panel range ends are nullable here, unlike in
    /// PushNotificationPanelGroupsServerMessagePayload, so a feedback message may leave either end
    /// unset.
    /// </summary>
    public class PushNotificationFeedbackServerMessagePayload : IPushNotificationFeedbackServerMessagePayload
    {
        public string ApplicationId { get; set; }
        public PushTypes PushType { get; set; }
        public int? StartPanelId { get; set; }
        public int? EndPanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class PushNotificationPanelGroupsServerMessagePayload : IPushNotificationPanelGroupsServerMessagePayload
    {
        public string ApplicationId { get; set; }
        public PushTypes PushType { get; set; }
        public int StartPanelId { get; set; }
        public int EndPanelId { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Carries the event both as an IServerEvent object and as a string, and nothing here keeps the
    /// two in step.
    /// </summary>
    public class ServerEventServerMessagePayload : IServerEventServerMessagePayload
    {
        public IServerEvent ServerEvent { get; set; }
        public string SerialzedServerEvent { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    /// <summary>
    /// Neither the phone number nor the message text is checked here.
    /// </summary>
    public class SmsMessagePayload : ISmsMessagePayload
    {
        public string PhoneNumber { get; set; }
        public string Message { get; set; }
        public ServerMessageHeader Header { get; set; }
    }

    public class UsmProtocolByteServerMessagePayload : IUsmProtocolByteServerMessagePayload
    {
        /// <summary>
        /// Like the panel-information records payload, this carries raw bytes in Data, and Data
        /// stays null until it is set.
        /// </summary>
        public byte[] Data { get; set; }
        public ServerMessageHeader Header { get; set; }
    }
}
