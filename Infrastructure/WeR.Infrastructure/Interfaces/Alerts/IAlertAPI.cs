/*
 * Creates a new alert through one call that has many optional settings.
 */
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Alerts
{
    /// <summary>
    /// Records an alert and sends its notifications.
    /// </summary>
    public interface IAlertAPI
    {
        /// <summary>
        /// Only the panel id, group, subtype, text, state and time are required; the defaults give
        /// severity LVL_LOW, no SMS, mail or bypass, the OnOff family and no existing alertMsg.
        /// </summary>
        IAlertMsg CreatNewAlert(int iCpId, eAlertGroupType eAlrtGroupType, E_AlertType eAlrtSubType, string sAlertTxt, int alertState, DateTime alerttDateTime,
            string sDeviceLabel = "", int iDvRoomId = 0, string sSvrt = "LVL_LOW", string sMsgPrm = "", bool bSendSms = false,
            bool bSendMail = false, bool bSetBypass = false, string sAlrtInfo = "", AlertDeviceFamily deviceFamily = AlertDeviceFamily.OnOff,
            string genericParam = "", IAlertMsg alertMsg = null);
    }
}
