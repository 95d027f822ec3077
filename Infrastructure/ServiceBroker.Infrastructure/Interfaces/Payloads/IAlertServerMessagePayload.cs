using System;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// An alert sent to the alert handler.
    /// </summary>
    public interface IAlertServerMessagePayload : IServerMessagePayload
    {
        int iCpId { get; set; }
        string Account { get; set; }
        string AccountId { get; set; }
        string EventCode { get; set; }
        int eAlrtGroupType { get; set; }
        int eAlrtSubType { get; set; }
        string sAlertTxt { get; set; }
        int iAlertState { get; set; }
        DateTime dAlrtDt { get; set; }
        string sDeviceLabel { get; set; }
        int iDvRoomId { get; set; }
        string sSvrt { get; set; }
        string sMsgPrm { get; set; }
        bool bSendSms { get; set; }
        bool bSendMail { get; set; }
        bool bSetBypass { get; set; }
        string sAlrtInfo { get; set; }
        int deviceFamily { get; set; }
        string genericParam { get; set; }
        DateTime PanelTime { get; set; }
        DateTime PanelUtcTime { get; set; }
        DateTime ServerTime { get; set; }
        DateTime ServerUtcTime { get; set; }
    }
}
